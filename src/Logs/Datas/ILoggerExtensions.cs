/*
 * Extension methods that let any ILogger log a level, a format string and up to seven arguments.
 * The compiler captures the calling file, member and line, and each overload forwards them to the
 * object returned by GetFormat.
 */
using System.Runtime.CompilerServices;

namespace LibLog.Logs.Datas
{
    /// <summary>
    /// Fixed-arity overloads are used because a params array must be the last parameter, which
    /// would leave no place for the optional caller-information parameters after the arguments.
    /// </summary>
    public static class ILoggerExtensions
    {
        /// <summary>
        /// Callers should not pass pFile, pMethod or pLine; the compiler fills them at the call
        /// site, and an explicit value replaces the captured one.
        /// </summary>
        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            // With no format given, an empty string is forwarded so the entry still records its
            // level and source location.
            f.Log(pLevel, pFile, pMethod, pLine, string.Empty);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            // Every overload forwards in the same order: level, file, member, line, format, then
            // the arguments.
            f.Log(pLevel, pFile, pMethod, pLine, pFormat);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, object pArg1, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0, pArg1);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, object pArg1, object pArg2, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0, pArg1, pArg2);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, object pArg1, object pArg2, object pArg3, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0, pArg1, pArg2, pArg3);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, object pArg1, object pArg2, object pArg3, object pArg4, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4);
        }

        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, object pArg1, object pArg2, object pArg3, object pArg4, object pArg5, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5);
        }

        /// <summary>
        /// Seven arguments is the largest overload; calls with more have no matching Log here.
        /// </summary>
        public static void Log(this ILogger pLogger, EnumTraceLevel pLevel, string pFormat, object pArg0, object pArg1, object pArg2, object pArg3, object pArg4, object pArg5, object pArg6, S pS = default(S), [CallerFilePath]string pFile = "", [CallerMemberName]string pMethod = "", [CallerLineNumber]int pLine = 0)
        {
            var f = pLogger.GetFormat();
            f.Log(pLevel, pFile, pMethod, pLine, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6);
        }
    }
}
