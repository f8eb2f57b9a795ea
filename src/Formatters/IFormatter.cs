/*
 * Formatter contract that adds to the standard format hooks a step turning a format and argument
 * into a response that renders the value.
 */
using System;

namespace LibLog.Formatters {
    public interface IFormatter : System.IFormatProvider, System.ICustomFormatter {
        IResponseFormatter GetResponse(ref String pFormat, object pArg);
    }

    public interface IResponseFormatter {
        string Format(String pString);
        string Format(object pArg);
    }
}
