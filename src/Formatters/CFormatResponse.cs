/*
 * Response of a formatter: renders a string or any other argument, or gives null to let the
 * argument format as usual.
 */
namespace LibLog.Formatters {
    public abstract class CFormatResponse : IResponseFormatter {
        public string Format(string pString) {
            return FormatInternal(pString);
        }

        public string Format(object pArg) {
            return FormatInternal(pArg);
        }

        protected abstract string FormatInternal(string pString);

        protected abstract string FormatInternal(object pArg);
    }
}
