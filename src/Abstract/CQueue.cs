/*
 * Queue whose work runs on a task described by the CSync that CreateTask returns. Starting wakes
 * that task through its event; stopping sends a stop message and then blocks until the task ends.
 */
using LibLog.Abstract.Datas;
using System;
using System.Threading;

namespace LibLog.Abstract {
    public abstract class CQueue : CAbstractQueue {
        CSync Sync { get; set; }

        public CQueue(String pName, Priority pPriority)
            : base(pName, pPriority) {
        }

        public CQueue(String pName, Priority pPriority, bool pCollectStatistics)
            : base(pName, pPriority, pCollectStatistics) {
        }

        /// <summary>
        /// Sync is assigned only in StartInternal, so this needs the queue to have been started.
        /// </summary>
        internal override void WakeUp() {
            Sync.WaitHandle.Set();
        }

        internal override void StartInternal() {
            Sync = CreateTask();
            WakeUp();
        }

        internal override void StopInternal() {
            SendStop();
            // Blocks the caller until the worker task has finished its remaining work after the
            // stop message.
            Sync.Task.Wait();
        }
    }
}
