/*
 * Control codes for queue messages; NONE is hidden from traces by LogIgnore.
 */
using LibLog.Abstract;
using LibLog.Abstract.Datas;

namespace LibLog.Abstract {
    public enum EMessage {
        [LogIgnore]
        NONE,
        STOP,
        START,
        CHECK,
    }
}
