/*
 * Write message codes; WRITE is hidden from traces and OPEN is traced.
 */
using LibLog.Abstract.Datas;

namespace LibLog.Logs.Write {
    public enum EWrite {
        [LogIgnore]
        WRITE,
        OPEN,
    }
}
