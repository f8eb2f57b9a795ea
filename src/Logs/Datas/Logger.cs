/*
 * Trace verbosity levels with serialization names, ordered from disabled at -1 up to maximum at 4,
 * plus a logger contract.
 */
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace LibLog.Logs.Datas {
    public enum EnumTraceLevel {
        [EnumMember(Value = "disabled")]
        disabled = -1,
        [EnumMember(Value = "forced")]
        forced = 0,
        [EnumMember(Value = "error")]
        error = 1,
        [EnumMember(Value = "treatment")]
        treatment = 2,
        [EnumMember(Value = "methods")]
        methods = 3,
        [EnumMember(Value = "maximum")]
        maximum = 4
    }

    /// <summary>
    /// Implementations hand back the LogFormatter used to render their entries.
    /// </summary>
    public interface ILogger {
        LogFormatter GetFormat();
    }
}
