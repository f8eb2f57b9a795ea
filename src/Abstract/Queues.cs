/*
 * Process-wide registry of queues grouped by priority, with ordered shutdown, a bounded health
 * check and optional statistics logging. Add files each queue under its priority while holding
 * Lock. Close copies the lists under that lock and stops the queues outside it, while Check asks
 * each queue for a handle under the lock and waits outside it. Statistics stay off until
 * ActivateStatistics creates an hourly STAT log, after which SendStat forwards each message state
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using LibLog.Logs.Datas;
using LibLog.Abstract.Datas;

namespace LibLog.Abstract {
    public static class Queues {
        static List<IQueue> LowPriorityQueues { get; set; }
        static List<IQueue> NormalPriorityQueues { get; set; }
        static List<IQueue> HighPriorityQueues { get; set; }

        static object Lock { get; set; }

        public static bool StatisticsEnabled { get; private set; }

        static CLog QStatistics { get; set; }

        static Queues() {
            // The unload handler only writes a trace; it does not close the queues.
            AppDomain.CurrentDomain.DomainUnload += CurrentDomain_DomainUnload;

            LowPriorityQueues = new List<IQueue>();
            NormalPriorityQueues = new List<IQueue>();
            HighPriorityQueues = new List<IQueue>();

            Lock = new object();
        }

        private static void CurrentDomain_DomainUnload(Object pSender, EventArgs pArgs) {
            CTrace.Log(EnumTraceLevel.forced, "unloading domain");
        }

        internal static void Add(IQueue pQueue) {
            lock (Lock) {
                // A Priority value outside the three named members matches no case, so the queue
                // is not registered.
                switch (pQueue.Priority) {
                    case Priority.High:
                        HighPriorityQueues.Add(pQueue);
                        break;
                    case Priority.Low:
                        LowPriorityQueues.Add(pQueue);
                        break;
                    case Priority.Normal:
                        NormalPriorityQueues.Add(pQueue);
                        break;
                }
            }
        }

        public static void Close() {
            CTrace.Log(EnumTraceLevel.forced, "closing queues");

            // Snapshots the lists so Stop runs outside the lock; a queue added after the snapshot
            // is not stopped by this call.
            var lows = new List<IQueue>();
            var normals = new List<IQueue>();
            var highs = new List<IQueue>();
            lock (Lock) {
                lows.AddRange(LowPriorityQueues);
                normals.AddRange(NormalPriorityQueues);
                highs.AddRange(HighPriorityQueues);
            }

            // Low priority queues stop first and high priority queues last.
            Close(lows);
            Close(normals);
            Close(highs);
        }

        static void Close(List<IQueue> pQueues) {
            // Walks the list backwards, so within one priority queues stop in reverse order of
            // registration.
            for (var i = pQueues.Count - 1; i >= 0; i--) {
                pQueues[i].Stop();
            }
        }

        static void Check(List<IQueue> pQueues, List<QueueHandle> pHandles, params IQueue[] pExceptQueues) {
            foreach (var queue in pQueues) {
                // Excluded queues are matched with Equals through Contains and get no handle.
                if (!pExceptQueues.Contains(queue)) {
                    var handle = new QueueHandle() { Queue = queue, Handle = queue.Check() };
                    pHandles.Add(handle);
                }
            }
        }

        public static List<QueueHandle> Check(params IQueue[] pExceptQueues) {
            var handles = new List<QueueHandle>();
            lock (Lock) {
                Check(LowPriorityQueues, handles, pExceptQueues);
                Check(NormalPriorityQueues, handles, pExceptQueues);
                Check(HighPriorityQueues, handles, pExceptQueues);
            }

            if (handles.Count > 0) {
                // Waits at most 1000 ms in total across all handles; WaitHandle.WaitAll accepts at
                // most 64 handles.
                WaitHandle.WaitAll(handles.Select(item => item.Handle).ToArray(), 1000);
            }

            foreach (var handle in handles) {
                // WaitOne(0) polls each handle separately, so a queue that answered reports true
                // even when WaitAll timed out on others.
                handle.Result = handle.Handle.WaitOne(0);
                // Handles are closed here, so callers receive them already disposed and should
                // read only Result.
                handle.Handle.Close();
            }

            return handles;
        }

        public static void ActivateStatistics(int pDays) {
            CTrace.Log(EnumTraceLevel.forced, "activate statistics");
            QStatistics = new CLog();

            QStatistics.Initialize("STAT", "statistics", "stats",
                EnumTraceLevel.maximum, FilePeriodicity.PerHour, pDays,
                false, false);

            // The flag is set only after Initialize returns, so SendStat does nothing while the
            // log is being set up or if Initialize throws.
            StatisticsEnabled = true;

            CTrace.Log(EnumTraceLevel.forced, "statistics activated");
        }

        public static void SendStat(EMessageState pMessageState, string pQueueName, CMessage pMessage) {
            if (StatisticsEnabled) {
                QStatistics.SendStat(pMessageState, pQueueName, pMessage);
            }
        }
    }

    /// <summary>
    /// Result is true when the queue's handle was signalled by the time Check polled it.
    /// </summary>
    public class QueueHandle {
        public IQueue Queue { get; set; }
        public WaitHandle Handle { get; set; }
        public bool Result { get; set; }
    }
}
