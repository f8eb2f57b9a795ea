/*
 * Timer message codes; CHECK is excluded from both traces and statistics.
 */
using LibLog.Abstract.Datas;

namespace LibLog.Timers {
    public enum ETimer {
        ADD,
        [LogIgnore]
        [StatIgnore]
        CHECK,
        REMOVE,
    }
}
