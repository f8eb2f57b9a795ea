/*
 * Contract for a named queue with a priority; Queues uses the priority to order shutdown and
 * health checks.
 */
using System.Threading;

namespace LibLog.Abstract {
    public interface IQueue {
        string Name { get; }
        Priority Priority { get; }

        void Stop();

        WaitHandle Check();

        void Send(CMessage pMessage);
    }

    public enum Priority {
        Low,
        Normal,
        High
    }
}
