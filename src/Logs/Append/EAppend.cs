/*
 * Operation codes for append messages, all hidden from traces by LogIgnore.
 */
using LibLog.Abstract;
using LibLog.Abstract.Datas;


namespace LibLog.Logs.Append {
    public enum EAppend {
        [LogIgnore]
        FORMAT,
        [LogIgnore]
        FLUSH,
        [LogIgnore]
        STAT,
        [LogIgnore]
        CONCAT,
        [LogIgnore]
        COMPUTE,
    }
}
