/*
 * Holds shared format strings and field widths for log lines.
 */
namespace LibLog.Logs.Append.Datas
{
    public class CLogFormatter
    {
        public static string EXCEPTION_FORMAT = "{0}{1}{2}";
        public static string DATE_FORMAT = "{0:yyMMdd;HH:mm:ss.fff}";
        public static char SEPARATOR = ';';
        public static string THREAD_FORMAT = "{0:000}";//3 chars
        public static string LINE_FORMAT = "[{0:00000}]";//7 chars
        public static int ID_HEX_LENGTH = 4;
        /// <summary>
        /// With ID_HEX_LENGTH 4, ID_MASK is (1 &lt;&lt; 16) - 1, which is 0xFFFF; doubled braces
        /// make HASH_HEX_FORMAT "{0:X4}" and MESSAGE_FORMAT "{0} @{1:X4}".
        /// </summary>
        public static int ID_MASK = (1 << (4 * ID_HEX_LENGTH)) - 1;
        public static string HASH_HEX_FORMAT = string.Format("{{0:X{0}}}", ID_HEX_LENGTH);
        public static string MESSAGE_FORMAT = string.Format("{{0}} @{{1:X{0}}}", ID_HEX_LENGTH);
    }
}
