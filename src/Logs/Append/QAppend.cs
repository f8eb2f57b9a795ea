/*
 * Receives log messages through the Send* methods, drops those whose level value exceeds Level,
 * and handles the rest in ProcessInternal, which appends their text to one shared StringBuilder.
 * Before each append, TryCloseFile compares the message timestamp with FileCreation. When the
 * period has changed, it flushes the old text and asks the QWrite queue to open a new file. After
 * each append, and on every one-second timer tick, TryFlush decides whether to hand the builder to
 * QWrite. ProcessStart registers the timer, and ProcessStop removes it and flushes whatever is
 * left.
 */
using LibLog.Abstract.Datas;
using LibLog.Abstract;
using LibLog.Logs.Datas;
using LibLog.Logs.Write;
using LibLog.Timers;

using System;
using System.Linq;
using System.Text;

namespace LibLog.Logs.Append
{
    public class QAppend : CQueue
    {
        /// <summary>
        /// Buffer length, in characters, at which TryFlush hands the text over at once instead of
        /// waiting.
        /// </summary>
        private const int BUILDER_MAX_SIZE = 4096;
        private const int TIMER_INTERVAL_MS = 1000;
        /// <summary>
        /// Composite formats taking FileName and the entry timestamp; with FileName "app" the
        /// per-day name is "app_" followed by two-digit year, month and day, then ".log".
        /// </summary>
        private const string FILE_FORMAT_PER_DAY = "{0}_{1:yyMMdd}.log";
        private const string FILE_FORMAT_PER_HOUR = "{0}_{1:yyMMdd_HH}h.log";
        private const string FILE_FORMAT_PER_MONTH = "{0}_{1:yyMM}.log";

        /// <summary>
        /// Patterns matching the files each periodicity produces, optionally with one extra digit
        /// and dot before "log"; TryCloseFile prefixes FileName and passes the result to SendOpen.
        /// </summary>
        private const string FILE_REGEX_PATTERN_PER_DAY = "_[0-9]{6}[.]([0-9]{1}[.])?log";
        private const string FILE_REGEX_PATTERN_PER_MONTH = "_[0-9]{4}[.]([0-9]{1}[.])?log";
        private const string FILE_REGEX_PATTERN_PER_HOUR = "_[0-9]{6}_[0-9]{2}h[.]([0-9]{1}[.])?log";

        private StringBuilder Builder { get; set; }

        private QWrite WriteQueue { get; set; }

        internal EnumTraceLevel Level { get; set; }

        private ITimer Timer { get; set; }
        private FilePeriodicity Periodicity { get; set; }
        private string FileName { get; set; }

        /// <summary>
        /// Timestamp of the entry that opened the current file; it stays DateTime.MinValue until
        /// the first entry, which makes that entry always open a file.
        /// </summary>
        private DateTime FileCreation { get; set; }
        /// <summary>
        /// Counts TryFlush calls that found a non-empty buffer below the size limit; Flush resets
        /// it to zero.
        /// </summary>
        private int FlushTryCount { get; set; }

        public QAppend(string pName, QWrite pWriteQueue, EnumTraceLevel pLevel, FilePeriodicity pPeriodicity, string pFilename, bool pCollectStatistics) : base(pName, Priority.High, pCollectStatistics)
        {
            Builder = new StringBuilder();
            Periodicity = pPeriodicity;
            WriteQueue = pWriteQueue;
            Level = pLevel;
            FileName = pFilename;
        }

        /// <summary>
        /// Runs from the timer's Elapsed event, not from the queue, so it does not touch Builder
        /// and only posts an MFlush that ProcessInternal handles in turn.
        /// </summary>
        private void Timer_Elapsed(ITimer pTimer)
        {
            SendFlush(pTimer);
        }

        /// <summary>
        /// A buffer at or over 4096 characters is flushed at once. A smaller non-empty buffer is
        /// flushed only when the counter already exceeds 4: five calls raise it from 0 to 5, and
        /// the sixth flushes. An empty buffer leaves the counter unchanged.
        /// </summary>
        private void TryFlush()
        {
            if (Builder.Length >= BUILDER_MAX_SIZE)
            {
                Flush();
                return;
            }

            if (Builder.Length > 0)
            {
                if (FlushTryCount > 4)
                {
                    Flush();
                }
                else
                {
                    FlushTryCount++;
                }
            }
        }

        /// <summary>
        /// Starts a new builder instead of clearing the old one, so the instance handed to
        /// SendWrite is never written to again here.
        /// </summary>
        private void Flush()
        {
            WriteQueue.SendWrite(Builder);
            Builder = new StringBuilder();
            FlushTryCount = 0;
        }

        private void TryCloseFile(CMessage pMessage)
        {
            TryCloseFile(pMessage.Timestamp);
        }

        /// <summary>
        /// Decides whether trace falls outside the current file's period: per day compares only
        /// DayOfYear, per hour compares date and hour, per month compares only Month.
        /// </summary>
        private void TryCloseFile(DateTime trace)
        {
            bool periodChanged = false;

            if (FileCreation == DateTime.MinValue)
            {
                periodChanged = true;
            }
            else
            {
                switch (Periodicity)
                {
                    case FilePeriodicity.PerDay:
                        {
                            periodChanged = FileCreation.DayOfYear != trace.DayOfYear;
                            break;
                        }

                    case FilePeriodicity.PerHour:
                        {
                            periodChanged = FileCreation.Date != trace.Date || FileCreation.Hour != trace.Hour;
                            break;
                        }

                    case FilePeriodicity.PerMonth:
                        {
                            periodChanged = FileCreation.Month != trace.Month;
                            break;
                        }
                }
            }

            if (periodChanged)
            {
                string format = null;
                string regex = null;
                switch (Periodicity)
                {
                    case FilePeriodicity.PerDay:
                        {
                            format = FILE_FORMAT_PER_DAY;
                            regex = FILE_REGEX_PATTERN_PER_DAY;
                            break;
                        }

                    case FilePeriodicity.PerHour:
                        {
                            format = FILE_FORMAT_PER_HOUR;
                            regex = FILE_REGEX_PATTERN_PER_HOUR;
                            break;
                        }

                    case FilePeriodicity.PerMonth:
                        {
                            format = FILE_FORMAT_PER_MONTH;
                            regex = FILE_REGEX_PATTERN_PER_MONTH;
                            break;
                        }
                }

                // With PerHour and FileName "app", sname becomes "app_" plus six date digits, "_",
                // two hour digits and "h.log", and regex becomes
                // "app_[0-9]{6}_[0-9]{2}h[.]([0-9]{1}[.])?log".
                regex = FileName + regex;
                string sname = string.Format(format, FileName, trace);

                FileCreation = trace;
                // Text already buffered belongs to the previous period, so it is sent to the
                // writer before the open request for the new file.
                if (Builder.Length > 0)
                {
                    Flush();
                }

                WriteQueue.SendOpen(sname, regex);
            }
        }

        private void SendFlush(ITimer pTimer)
        {
            MFlush m = new MFlush { LinkedMessage = pTimer.LinkedMessage };
            Send(m);
        }

        public void SendCompute(LogFormatter pFormatter)
        {
            // An entry is kept when its level value is not greater than Level; rejected entries
            // are never built into a message.
            if (pFormatter.TraceLevel <= Level)
            {
                var m = new MCompute(pFormatter, CSync.CURRENT);
                Send(m);
            }
        }

        public void SendConcat(EnumTraceLevel pLevel, string pMethod, string pFile, int pLine, params object[] pArgs)
        {
            if (pLevel <= Level)
            {
                MConcat m = new MConcat(pLevel, pMethod, pFile, pLine, CSync.CURRENT, pArgs);
                Send(m);
            }
        }

        /// <summary>
        /// Exception entries carry no level and are queued without any filtering.
        /// </summary>
        public void SendFormat(string pMethod, string pFile, int pLine, Exception e)
        {
            MFormat m = new MFormat(pMethod, pFile, pLine, e, CSync.CURRENT);
            Send(m);
        }

        public void SendFormat(EnumTraceLevel pLevel, string pMethod, string pFile, int pLine, bool pSkipLine, string pFormat, params object[] pArgs)
        {
            if (pLevel <= Level)
            {
                MFormat m = new MFormat(pLevel, pMethod, pFile, pLine, pSkipLine, CSync.CURRENT, pFormat, pArgs);
                Send(m);
            }
        }

        public void SendStat(EMessageState pMessageState, string pQueueName, CMessage pMessage)
        {
            MStat m = new MStat(pMessageState, pQueueName, pMessage);
            Send(m);
        }

        /// <summary>
        /// Messages for which Get&lt;EAppend&gt;() returns a wrapper are dispatched on its Message
        /// value; all others go to the base class.
        /// </summary>
        protected override void ProcessInternal(CMessage pMessage)
        {
            var wrapper = pMessage.Get<EAppend>();
            if (wrapper != null)
            {
                switch (wrapper.Message)
                {
                    case EAppend.FORMAT: { ProcessFormat(pMessage as MFormat); break; }
                    case EAppend.CONCAT: { ProcessConcat(pMessage as MConcat); break; }

                    case EAppend.FLUSH: { ProcessFlush(); break; }
                    case EAppend.STAT: { ProcessStat(pMessage as MStat); break; }
                    case EAppend.COMPUTE: { ProcessCompute(pMessage as MCompute); break; }
                }
            }
            else
            {
                base.ProcessInternal(pMessage);
            }
        }

        protected override void ProcessStart()
        {
            base.ProcessStart();

            string timerName = string.Format("{0}_FLUSH", Name);
            Timer = new LoopTimer(timerName, TIMER_INTERVAL_MS);
            Timer.Elapsed += Timer_Elapsed;
            QTimer.Instance.SendAdd(Timer);
        }

        /// <summary>
        /// The final Flush runs unconditionally, so SendWrite is called even when the builder is
        /// empty.
        /// </summary>
        protected override void ProcessStop(CSync pSync)
        {
            QTimer.Instance.SendRemove(Timer);
            base.ProcessStop(pSync);
            Flush();
        }

        private void ProcessFlush()
        {
            TryFlush();
        }

        private void ProcessFormat(MFormat pMessage)
        {
            // The period check must come before Append, so an entry that starts a new period lands
            // in the new file's buffer rather than the old one.
            TryCloseFile(pMessage);
            pMessage.Append(Builder);

            TryFlush();
        }

        private void ProcessCompute(MCompute pMessage)
        {
            TryCloseFile(pMessage);
            pMessage.Append(Builder);

            TryFlush();
        }

        private void ProcessConcat(MConcat pMessage)
        {
            TryCloseFile(pMessage);
            pMessage.Append(Builder);

            TryFlush();//try and flush since we want to see the log in real time
        }

        private void ProcessStat(MStat pMessage)
        {
            TryCloseFile(pMessage);
            pMessage.Append(Builder);

            TryFlush();
        }
    }
}
