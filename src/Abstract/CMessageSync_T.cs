/*
 * A message whose sender blocks on Wait until the processing side calls SetResult, which stores
 * the result and signals a manual-reset event.
 */
using System.Threading;

namespace LibLog.Abstract {
    public interface IWait<RESULT> {
        RESULT Wait();
    }

    public class CMessageSync<T, RESULT> : CMessage<T>, IWait<RESULT>
        where T : struct {
        public RESULT Result { get; set; }

        /// <summary>
        /// Because the event is manual-reset, once it is set every later Wait returns immediately
        /// with the stored Result.
        /// </summary>
        private EventWaitHandle EventWaitHandle { get; set; }

        public CMessageSync() {
            EventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        public RESULT Wait() {
            EventWaitHandle.WaitOne();
            return Result;
        }

        public void SetResult(RESULT pResult) {
            // Result is written before Set, so a woken waiter reads the new value.
            Result = pResult;
            EventWaitHandle.Set();
        }
    }
}
