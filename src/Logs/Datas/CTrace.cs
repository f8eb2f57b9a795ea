/*
 * The library's own diagnostics: one line each through System.Diagnostics.Trace, holding the level
 * and the formatted text, or an exception's message and stack trace.
 */
using System;

using LibLog.Formatters.Customs;
using LibLog.Logs.Append.Datas;

namespace LibLog.Logs.Datas {
    public static class CTrace {
        public static void Log(Exception pException) {
            Log(EnumTraceLevel.error, CLogFormatter.EXCEPTION_FORMAT, pException.Message, Environment.NewLine, pException.StackTrace);
        }

        public static void Log(EnumTraceLevel pLevel, string pFormat, params object[] pArgs) {
            System.Diagnostics.Trace.WriteLine(string.Format(CNullFormatter.Instance, pFormat, pArgs), pLevel.ToString());
        }
    }
}
