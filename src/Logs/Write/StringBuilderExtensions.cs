/*
 * AppendLine with a composite format, which the .NET Framework StringBuilder lacks.
 */
using System.Text;

namespace LibLog.Logs.Write
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendLine(this StringBuilder pBuilder, string pFormat, params object[] pArgs)
        {
            return pBuilder.AppendFormat(pFormat, pArgs).AppendLine();
        }
    }
}
