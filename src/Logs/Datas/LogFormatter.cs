/*
 * One pre-built entry for a CLog: Log records the level, the caller's file, member and line, the
 * format and its arguments, then hands the formatter to that CLog; Compute fills the format when
 * the line is written.
 */
using LibLog.Formatters.Customs;

namespace LibLog.Logs.Datas
{
    public class LogFormatter
    {
        private CLog Target { get; set; }

        public EnumTraceLevel TraceLevel { get; set; }
        public string File { get; private set; }
        public string Method { get; private set; }
        public int Line { get; private set; }

        private string Format { get; set; }
        private object[] Arguments { get; set; }

        public LogFormatter(CLog pLog)
        {
            Target = pLog;
        }

        public void Log(EnumTraceLevel pLevel, string pFile, string pMethod, int pLine, string pFormat, params object[] pArgs)
        {
            TraceLevel = pLevel;
            File = pFile;
            Method = pMethod;
            Line = pLine;
            Format = pFormat;
            Arguments = pArgs;

            Target.Log(this);
        }

        /// <summary>
        /// With no arguments the format is returned as it is, as MFormat writes it.
        /// </summary>
        public string Compute()
        {
            if (Arguments == null || Arguments.Length == 0)
            {
                return Format;
            }
            return string.Format(CNullFormatter.Instance, Format, Arguments);
        }
    }
}
