/*
 * Timer that fires again and again, one interval apart; Due is read on the Stopwatch clock, the
 * one that stamps a message's Tick and that QTimer compares it with.
 */
using System;
using System.Diagnostics;

using LibLog.Abstract;

namespace LibLog.Timers {
    public class LoopTimer : ITimer {
        public CMessage LinkedMessage { get; set; }
        public long Due { get; private set; }
        public string Name { get; private set; }
        public bool Trace { get; set; }

        long Interval { get; set; }

        public event Action<ITimer> Elapsed;

        public LoopTimer(string pName, int pIntervalMs) {
            Name = pName;
            Interval = pIntervalMs * Stopwatch.Frequency / 1000;
        }

        public void Start() {
            Due = Stopwatch.GetTimestamp() + Interval;
        }

        public void Fire() {
            Elapsed?.Invoke(this);
            Start();
        }

        /// <summary>
        /// A Due that never passes keeps the timer from firing again.
        /// </summary>
        public void Stop() {
            Due = long.MaxValue;
        }
    }
}
