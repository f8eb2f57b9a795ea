/*
 * Check message carrying an event handle, plus the states a message passes through when it is
 * reported to statistics.
 */
using System.Threading;

namespace LibLog.Abstract {
    public class MCheck : MAbstract {
        public EventWaitHandle Handle { get; set; }

        public MCheck() {
        }
    }

    public enum EMessageState {
        IN,
        PROCESS,
        OUT,
        LINK,
    }
}
