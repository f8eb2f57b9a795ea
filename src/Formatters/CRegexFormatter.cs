/*
 * Formatter whose format specifier is read by a regular expression: the match decides, through
 * AnalyseInternal, how a new response renders the argument, and the matched text is taken out of
 * the format. An argument that the response does not render formats as it would without it.
 */
using System;
using System.Text.RegularExpressions;

using LibLog.Formatters.Customs;

namespace LibLog.Formatters {
    public abstract class CRegexFormatter<T> : IFormatter
        where T : CFormatResponse, new() {
        protected string RegexGroup { get; private set; }

        Regex Regex { get; set; }

        /// <summary>
        /// pRegexFormat holds {0} where the group name goes, for example "(?&lt;{0}&gt;M|P|I)".
        /// </summary>
        public CRegexFormatter(string pRegexFormat, string pGroupName) {
            RegexGroup = pGroupName;
            Regex = new Regex(string.Format(pRegexFormat, pGroupName));
        }

        protected abstract void AnalyseInternal(T pResponse, Match pMatch);

        public IResponseFormatter GetResponse(ref string pFormat, object pArg) {
            var response = new T();
            var match = Regex.Match(pFormat ?? string.Empty);
            if (match.Success) {
                AnalyseInternal(response, match);
                pFormat = pFormat.Remove(match.Index, match.Length);
            }
            return response;
        }

        public string Format(string pFormat, object pArg, IFormatProvider pFormatProvider) {
            var text = GetResponse(ref pFormat, pArg).Format(pArg);
            if (text != null) {
                return text;
            }
            return pArg == null ? string.Empty : CNullFormatter.Instance.Format(pFormat, pArg, null);
        }

        public object GetFormat(Type pFormatType) {
            return pFormatType == typeof(ICustomFormatter) ? this : null;
        }
    }
}
