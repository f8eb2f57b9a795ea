/*
 * Contract for a named timer with a due value, a linked message and a trace switch, started and
 * stopped explicitly.
 */
using LibLog.Abstract;
using System;
using System.Threading;

namespace LibLog.Timers {
    public interface ITimer {
        CMessage LinkedMessage { get; set; }
        long Due { get; }
        string Name { get; }
        bool Trace { get; set; }

        void Fire();

        void Start();

        void Stop();

        /// <summary>
        /// Handlers receive the timer itself, so one handler can serve several timers.
        /// </summary>
        event Action<ITimer> Elapsed;
    }
}
