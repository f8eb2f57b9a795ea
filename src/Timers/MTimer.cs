/*
 * Message types for the timer queue: MAddTimer and MRemoveTimer carry the timer to keep or drop,
 * MCheckTimers asks for the timers that are due to fire.
 */
using LibLog.Abstract;

namespace LibLog.Timers {
    public abstract class MTimer : CMessage<ETimer> {
        public ITimer Timer { get; set; }
    }

    [Message(ETimer.ADD)]
    public class MAddTimer : MTimer {
    }

    [Message(ETimer.REMOVE)]
    public class MRemoveTimer : MTimer {
    }

    [Message(ETimer.CHECK)]
    public class MCheckTimers : MTimer {
    }
}
