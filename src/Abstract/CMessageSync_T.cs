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
        private ManualResetEventSlim EventWaitHandle { get; set; }

        public CMessageSync() {
            EventWaitHandle = new ManualResetEventSlim(false);
        }

        public RESULT Wait() {
            EventWaitHandle.Wait();
            return Result;
        }

        public void SetResult(RESULT pResult) {
            // Result is written before Set, so a woken waiter reads the new value.
            Result = pResult;
            EventWaitHandle.Set();
        }
    }
}
