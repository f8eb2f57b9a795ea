/*
 * Queue engine: messages sent to a queue are stamped, kept in a thread-safe FIFO and processed in
 * order by one long-running task. Start registers the queue with Queues and starts that task;
 * START, STOP and CHECK control messages reach ProcessInternal like any other message. When the
 * queue collects statistics, each message is reported through Queues.SendStat as it comes in, as
 * it is processed and as it goes out.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using LibLog.Abstract.Datas;
using LibLog.Logs.Datas;

namespace LibLog.Abstract {
    public abstract class CAbstractQueue : IQueue {
        public string Name { get; private set; }
        public Priority Priority { get; private set; }

        bool CollectStatistics { get; set; }

        ConcurrentQueue<CMessage> Messages { get; set; }

        /// <summary>
        /// The worker made by CreateTask; it stays null until the queue is started.
        /// </summary>
        CSync Worker { get; set; }

        public CAbstractQueue(String pName, Priority pPriority)
            : this(pName, pPriority, false) {
        }

        public CAbstractQueue(String pName, Priority pPriority, bool pCollectStatistics) {
            Name = pName;
            Priority = pPriority;
            CollectStatistics = pCollectStatistics;
            Messages = new ConcurrentQueue<CMessage>();
        }

        internal abstract void WakeUp();
        internal abstract void StartInternal();
        internal abstract void StopInternal();

        /// <summary>
        /// The START message goes straight into the FIFO, because WakeUp needs the worker that
        /// StartInternal creates. The queue is registered once it runs, so a health check never
        /// reaches a queue without a worker.
        /// </summary>
        public void Start() {
            Enqueue(new MAbstract() { Message = EMessage.START });
            StartInternal();
            Queues.Add(this);
        }

        /// <summary>
        /// A queue that has already stopped, or never started, returns at once.
        /// </summary>
        public void Stop() {
            if (Worker == null || !Worker.Running) {
                return;
            }
            StopInternal();
        }

        public WaitHandle Check() {
            var handle = new ManualResetEvent(false);
            Send(new MCheck() { Message = EMessage.CHECK, Handle = handle });
            return handle;
        }

        public void Send(CMessage pMessage) {
            Enqueue(pMessage);
            WakeUp();
        }

        internal void SendStop() {
            Send(new MAbstract() { Message = EMessage.STOP });
        }

        private void Enqueue(CMessage pMessage) {
            pMessage.Timestamp = DateTime.Now;
            pMessage.Tick = Stopwatch.GetTimestamp();
            Messages.Enqueue(pMessage);

            SendStat(EMessageState.IN, pMessage);
            if (pMessage.LinkedMessage != null) {
                SendStat(EMessageState.LINK, pMessage);
            }
        }

        private void SendStat(EMessageState pState, CMessage pMessage) {
            if (CollectStatistics && pMessage.Statistic) {
                Queues.SendStat(pState, Name, pMessage);
            }
        }

        internal CSync CreateTask() {
            var sync = new CSync() {
                Name = Name,
                Running = true,
                WaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset),
            };
            sync.Task = Task.Factory.StartNew(() => Run(sync), TaskCreationOptions.LongRunning);
            Worker = sync;
            return sync;
        }

        /// <summary>
        /// Drains the FIFO in order each time the worker is woken, until a STOP has been handled.
        /// </summary>
        private void Run(CSync pSync) {
            CSync.CURRENT = pSync;
            pSync.ThreadId = Thread.CurrentThread.ManagedThreadId;

            while (pSync.Running) {
                pSync.WaitHandle.WaitOne();

                CMessage message;
                while (pSync.Running && Messages.TryDequeue(out message)) {
                    Process(pSync, message);
                }
            }
        }

        private void Process(CSync pSync, CMessage pMessage) {
            pSync.ProcessedMessage = pMessage;
            SendStat(EMessageState.PROCESS, pMessage);
            if (pMessage.Trace) {
                CTrace.Log(EnumTraceLevel.maximum, "{0} processes {1}", Name, pMessage);
            }

            try {
                ProcessInternal(pMessage);
            }
            catch (Exception ex) {
                CTrace.Log(ex);
            }

            SendStat(EMessageState.OUT, pMessage);
            pSync.ProcessedMessage = null;
        }

        protected virtual void ProcessInternal(CMessage pMessage) {
            var message = pMessage.Get<EMessage>();
            switch (message == null ? EMessage.NONE : message.Message) {
                case EMessage.START:
                    ProcessStart();
                    break;
                case EMessage.STOP:
                    ProcessStop(CSync.CURRENT);
                    break;
                case EMessage.CHECK:
                    ((MCheck)pMessage).Handle.Set();
                    break;
                default:
                    CTrace.Log(EnumTraceLevel.error, "{0} received an unknown message {1}", Name, pMessage);
                    break;
            }
        }

        protected virtual void ProcessStart() {
        }

        protected virtual void ProcessStop(CSync pSync) {
            pSync.Running = false;
        }
    }
}
