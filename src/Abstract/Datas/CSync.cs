/*
 * State of one queue worker: its task, name, thread id, the message being processed, a running
 * flag and the event used to wake it. CURRENT is thread-static, so each thread sees its own value.
 */
using LibLog.Logs.Datas;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LibLog.Abstract.Datas {
    public class CSync {
        [ThreadStatic]
        public static CSync CURRENT;

        public Boolean Running { get; set; }
        public Task Task { get; set; }
        public String Name { get; set; }

        public Int32 ThreadId { get; set; }

        public CMessage ProcessedMessage { get; set; }

        public EventWaitHandle WaitHandle { get; set; }

        public CSync() {
        }
    }
}
