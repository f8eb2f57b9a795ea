using LibLog.Formatters;
using LibLog.Logs.Datas;
using System;
using System.Text.RegularExpressions;

namespace LibLog.Abstract.Datas {
    public enum EMessageFormat {
        MESSAGE,
        PARAMETERS,
        HASH,
    }

    public class CMessageFormatter : CRegexFormatter<CMessageReponse> {
        const String REGEX_MESSAGE = "(?<{0}>M|P|I)";
        const String REGEX_GROUP_PART = "part";

        public CMessageFormatter()
            : base(REGEX_MESSAGE, REGEX_GROUP_PART) {
        }

        protected override void AnalyseInternal(CMessageReponse pResponse, Match pMatch) {
            String part = pMatch.Groups[RegexGroup].Value;
            // Any other captured value leaves MessageFormat at its default, MESSAGE, which is the
            // enum's zero value.
            switch (part) {
                case "M":
                    pResponse.MessageFormat = EMessageFormat.MESSAGE;
                    break;
                case "P":
                    pResponse.MessageFormat = EMessageFormat.PARAMETERS;
                    break;
                case "I":
                    pResponse.MessageFormat = EMessageFormat.HASH;
                    break;
            }
        }
    }

    public class CMessageReponse : CFormatResponse {
        public EMessageFormat MessageFormat { get; set; }

        /// <summary>
        /// Plain strings produce null from this response; only CMessage arguments are rendered.
        /// </summary>
        protected override string FormatInternal(string pString) {
            return null;
        }

        private string FormatInternal(CMessage pMessage) {
            // Exceptions from a message's own ToString or BuildProperties are traced and replaced
            // with ERROR, so one failing message does not abort formatting.
            try {
                switch (MessageFormat) {
                    case EMessageFormat.MESSAGE:
                        return pMessage.ToStringMessage();
                    case EMessageFormat.PARAMETERS:
                        return pMessage.ToStringParameters();
                    case EMessageFormat.HASH:
                        return pMessage.ToStringHash();
                    // Reached only for a MessageFormat value outside the enum, and gives the full
                    // ToString form.
                    default:
                        return pMessage.ToString();
                }
            }
            catch (Exception ex) {
                CTrace.Log(ex);
            }
            return "ERROR";
        }

        protected override string FormatInternal(object pArg) {
            var message = pArg as CMessage;
            if (message != null) {
                return FormatInternal(message);
            }
            // Arguments that are not messages, including null, yield null.
            return null;
        }
    }
}
