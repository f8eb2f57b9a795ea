/*
 * Format provider that prints a null argument as NULL and formats any other argument as it would
 * without a provider.
 */
using System;

namespace LibLog.Formatters.Customs {
    public class CNullFormatter : IFormatProvider, ICustomFormatter {
        public static CNullFormatter Instance { get; } = new CNullFormatter();

        public object GetFormat(Type pFormatType) {
            return pFormatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string pFormat, object pArg, IFormatProvider pFormatProvider) {
            if (pArg == null) {
                return "NULL";
            }
            var formattable = pArg as IFormattable;
            if (formattable != null) {
                return formattable.ToString(pFormat, null);
            }
            return pArg.ToString();
        }
    }
}
