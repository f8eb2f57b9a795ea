/*
 * Process-wide timer queue, created and started on first use. It keeps the timers added to it and,
 * every CHECK_INTERVAL_MS, sends itself a CHECK message that fires each kept timer whose Due has
 * passed, after linking the timer to that message.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using LibLog.Abstract;
using LibLog.Abstract.Datas;
using LibLog.Logs.Datas;

namespace LibLog.Timers {
    public class QTimer : CQueue {
        const int CHECK_INTERVAL_MS = 100;

        /// <summary>
        /// The Lazy built from a factory alone is thread-safe, so threads racing on Instance still
        /// get one queue, already started before it is handed out.
        /// </summary>
        static Lazy<QTimer> LazyInstance = new Lazy<QTimer>(() => {
            var queue = new QTimer();
            queue.Start();
            return queue;
        });

        public static QTimer Instance => LazyInstance.Value;

        /// <summary>
        /// Read and changed only while messages are processed, so adds, removes and checks happen
        /// in the order their messages were sent.
        /// </summary>
        List<ITimer> Timers { get; set; }

        System.Threading.Timer Clock { get; set; }

        QTimer()
            : base("TIMER", Priority.Low) {
            Timers = new List<ITimer>();
        }

        public void SendAdd(ITimer pTimer) {
            Send(new MAddTimer() { Timer = pTimer });
        }

        public void SendRemove(ITimer pTimer) {
            Send(new MRemoveTimer() { Timer = pTimer });
        }

        /// <summary>
        /// Get&lt;ETimer&gt; gives null for a message that is not a timer message, and base handles
        /// those, START, STOP and CHECK among them.
        /// </summary>
        protected override void ProcessInternal(CMessage pMessage) {
            var message = pMessage.Get<ETimer>();
            if (message == null) {
                base.ProcessInternal(pMessage);
                return;
            }

            // Timer is null for MCheckTimers, which is built without one; the CHECK case never
            // reads it.
            var timer = ((MTimer)pMessage).Timer;
            switch (message.Message) {
                case ETimer.ADD:
                    // A LoopTimer's Due is set from the moment the ADD is processed, so it fires
                    // one interval after that at the earliest.
                    timer.Start();
                    Timers.Add(timer);
                    break;
                case ETimer.REMOVE:
                    timer.Stop();
                    Timers.Remove(timer);
                    break;
                case ETimer.CHECK:
                    ProcessCheck(pMessage);
                    break;
            }
        }

        /// <summary>
        /// Due is compared with the CHECK's Tick, stamped when it was enqueued. Example: Due 1000,
        /// check stamped 990 and processed at 1010; the timer waits for the next check, about 100
        /// ms later.
        /// </summary>
        private void ProcessCheck(CMessage pMessage) {
            foreach (var timer in Timers) {
                if (timer.Due <= pMessage.Tick) {
                    timer.LinkedMessage = pMessage;
                    if (timer.Trace) {
                        CTrace.Log(EnumTraceLevel.maximum, "timer {0} fires", timer.Name);
                    }
                    timer.Fire();
                }
            }
        }

        protected override void ProcessStart() {
            base.ProcessStart();
            // The callback runs on a thread-pool thread and only posts a message, so the timers
            // still fire on this queue's worker: first after 100 ms, then every 100 ms.
            Clock = new System.Threading.Timer(state => Send(new MCheckTimers()), null, CHECK_INTERVAL_MS, CHECK_INTERVAL_MS);
        }

        protected override void ProcessStop(CSync pSync) {
            // Start queues START ahead of anything else, and the FIFO keeps that order, so Clock
            // was set by ProcessStart before a STOP is processed.
            Clock.Dispose();
            base.ProcessStop(pSync);
        }
    }
}

