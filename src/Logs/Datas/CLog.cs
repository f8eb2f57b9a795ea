/*
 * Provides the public logging entry point: the Initialize overloads build a write queue and an
 * append queue, start them, and only then let Log, Section, SendStat and Concat forward entries to
 * the append queue. Every Initialize overload fills in defaults and ends in the private overload,
 * which creates the write queue first because the append queue is constructed with a reference to
 * it. The level, periodicity and file name go to the append queue, while the directory and maximum
 * delay go to the write queue, and the properties below read or change those values on the queues.
 * Close stops the append queue before the write queue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Reflection;

using LibLog.Logs.Append;
using LibLog.Logs.Write;
using LibLog.Abstract;
using LibLog.Logs.Datas;

namespace LibLog.Logs.Datas
{
    public class CLog
    {
        /// <summary>
        /// Receives every entry sent by the public methods and holds the trace level, periodicity
        /// and file name; it stays null until Initialize runs.
        /// </summary>
        private QAppend AppendQueue { get; set; }
        /// <summary>
        /// Holds the log directory and the maximum delay and is handed to the append queue's
        /// constructor; it stays null until Initialize runs.
        /// </summary>
        private QWrite WriteQueue { get; set; }
        /// <summary>
        /// Becomes true only after both queues exist and are started, and every logging method
        /// checks it, so calls made before Initialize are dropped without an error.
        /// </summary>
        private bool IsInitialized { get; set; }

        /// <summary>
        /// Returns the same value as LogDirectory; reading it before Initialize dereferences a null
        /// WriteQueue and throws NullReferenceException.
        /// </summary>
        public string TracePath
        {
            get { return WriteQueue.LogDirectory; }
        }
        /// <summary>
        /// The level lives on the append queue rather than in this class, so a change made here
        /// after Initialize updates the running queue directly; before Initialize, AppendQueue is
        /// null and access throws.
        /// </summary>
        public EnumTraceLevel TraceLevel
        {
            get { return AppendQueue.Level; }
            set { AppendQueue.Level = value; }
        }
        /// <summary>
        /// This is the same value passed as pMaxDelay to Initialize, stored on the write queue; the
        /// Initialize(EnumTraceLevel) overload sets it to 30.
        /// </summary>
        public int PurgeDelay
        {
            get { return WriteQueue.MaxDelay; }
            set { WriteQueue.MaxDelay = value; }
        }
        /// <summary>
        /// Text form of TraceLevel, for example for reading the level from a configuration string;
        /// it reads and writes the same AppendQueue.Level, so it also needs Initialize first.
        /// </summary>
        public string StrLevel
        {
            get
            {
                // The getter always returns the plural name, and any enum value outside the five
                // listed falls back to "FORCED".
                switch (TraceLevel)
                {
                    case EnumTraceLevel.forced: return "FORCED";
                    case EnumTraceLevel.error: return "ERRORS";
                    case EnumTraceLevel.treatment: return "TREATMENTS";
                    case EnumTraceLevel.methods: return "METHODS";
                    case EnumTraceLevel.maximum: return "MAXIMUM";
                    default: return "FORCED";
                }
            }
            set
            {
                // ToUpper makes the match case-insensitive, and both the singular and plural
                // spellings are accepted: "treatment" becomes "TREATMENT" and sets
                // EnumTraceLevel.treatment, after which the getter reads back "TREATMENTS", which
                // this setter also accepts, so the values round-trip. Any unrecognised text,
                // including an empty string, quietly selects forced instead of throwing, while a
                // null value throws when ToUpper is called on it.
                switch (value.ToUpper())
                {
                    case "FORCED": TraceLevel = EnumTraceLevel.forced; break;
                    case "ERROR":
                    case "ERRORS": TraceLevel = EnumTraceLevel.error; break;
                    case "TREATMENT":
                    case "TREATMENTS": TraceLevel = EnumTraceLevel.treatment; break;
                    case "METHOD":
                    case "METHODS": TraceLevel = EnumTraceLevel.methods; break;
                    case "MAXIMUM": TraceLevel = EnumTraceLevel.maximum; break;
                    default: TraceLevel = EnumTraceLevel.forced; break;
                }
            }
        }
        /// <summary>
        /// Internal copy of TracePath for use inside the library; it reads the same
        /// WriteQueue.LogDirectory and has the same precondition.
        /// </summary>
        internal string LogDirectory
        {
            get { return WriteQueue.LogDirectory; }
        }

        /// <summary>
        /// Initialized log
        /// </summary>
        /// <param name="pName">Queue name</param>
        /// <param name="pDirectory">Directory for logs</param>
        /// <param name="pFile">File name for logs</param>
        /// <param name="pLevel">Traces level</param>
        /// <param name="pPeriodicity">Directory periodicity</param>
        /// <param name="pMaxDelay">Maximum delay</param>
        public void Initialize(string pName, string pDirectory, string pFile, EnumTraceLevel pLevel, FilePeriodicity pPeriodicity, int pMaxDelay, Boolean pCollectStatistics, Boolean pDisplayHeaders)
        {
            // The queue names are built from pName, so "Orders" gives "WRITE_Orders" and
            // "APPEND_Orders", which tells the queues of separately named logs apart.
            string writeName = string.Format("WRITE_{0}", pName);
            string appendName = string.Format("APPEND_{0}", pName);

            Initialize(writeName, appendName, pDirectory, pFile, pLevel, pPeriodicity, pMaxDelay, pCollectStatistics, pDisplayHeaders);
        }

        public void Initialize(string pDirectory, string pFile, EnumTraceLevel pLevel, 
                         FilePeriodicity pPeriodicity, int pMaxDelay, Boolean pCollectStatistics, Boolean pDisplayHeaders)
        {
            // Uses the fixed names "WRITE" and "APPEND", with none of the suffix that the named
            // overload adds.
            Initialize("WRITE", "APPEND", pDirectory,  pFile, pLevel, pPeriodicity, pMaxDelay, pCollectStatistics, pDisplayHeaders);
        }

        public void Initialize( string pDirectory, EnumTraceLevel pLevel, FilePeriodicity pPeriodicity, int pMaxDelay )
        {
            // Uses the entry assembly's simple name as the log file name and turns statistics
            // collection and headers on. GetEntryAssembly returns null when no managed entry
            // assembly exists, as under some unmanaged hosts, and GetName would then throw here.
            Initialize("WRITE", "APPEND", pDirectory, Assembly.GetEntryAssembly().GetName().Name, pLevel, pPeriodicity, pMaxDelay, true, true);
        }

        public void Initialize(EnumTraceLevel pLevel, FilePeriodicity pPeriodicity, int pMaxDelay)
        {
            // Passes the relative folder name "logs" as the log directory.
            Initialize("logs", pLevel, pPeriodicity, pMaxDelay);
        }

        public void Initialize(EnumTraceLevel pLevel)
        {
            // The full chain of defaults is: this overload adds PerHour and 30, the next adds the
            // directory "logs", the next adds the entry assembly name, "WRITE", "APPEND" and true
            // for both statistics and headers, and the private overload then builds the queues.
            Initialize(pLevel, FilePeriodicity.PerHour, 30);
        }

        private void Initialize(string pWriteName, string pAppendName, string pDirectory, string pFile, EnumTraceLevel pLevel,
                         FilePeriodicity pPeriodicity, int pMaxDelay, bool pCollectStatistics, bool pDisplayHeaders)
        {
            // The write queue must exist before the append queue, because the append queue's
            // constructor receives it; pCollectStatistics is passed to both queues.
            WriteQueue  = new QWrite(pWriteName, pDirectory, pMaxDelay, pCollectStatistics, pDisplayHeaders);
            AppendQueue = new QAppend(pAppendName, WriteQueue, pLevel, pPeriodicity, pFile, pCollectStatistics);
            // The write queue is started first, so the queue that the append queue hands work to
            // is already running when the append queue starts.
            WriteQueue.Start();
            AppendQueue.Start();
           
            // This is set only after both queues are started, so Log calls on this instance cannot
            // reach AppendQueue before it exists.
            IsInitialized = true;
        }

        /// <summary>
        /// Stops the background queues of an initialized log.
        /// </summary>
        public void Close()
        {
            // The null checks make Close before Initialize do nothing. The append queue is stopped
            // first because it holds the write queue, and the write queue it depends on is stopped
            // last.
            if (AppendQueue != null)
            {
              AppendQueue.Stop();
            }
            
            if (WriteQueue != null)
            {
              WriteQueue.Stop();
            }
        }

        /// <summary>
        /// Forwards a LogFormatter that the caller has already built, through SendCompute rather
        /// than SendFormat, without the caller file, member and line information the other
        /// overloads add.
        /// </summary>
        public void Log(LogFormatter pLogFormatter)
        {
            if (IsInitialized) AppendQueue.SendCompute(pLogFormatter);
        }

        /// <summary>
        /// The compiler fills pFile, pMethod and pLine at each call site with the caller's source
        /// path, member name and line number, unless the caller passes them explicitly. The false
        /// flag passed on marks the entry as an ordinary message; the Section overloads pass true.
        /// </summary>
        public void Log(EnumTraceLevel pLevel, string pFormat, S pS = default(S),
                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            // The call passes pMethod before pFile, the reverse of the parameter order above;
            // every overload in this class follows that same order.
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat);
        }

        /// <summary>
        /// The generic overloads take from one up to twelve typed arguments for pFormat, forwarded
        /// in order after the format string, with the same caller information and the same false
        /// flag as the overload without arguments.
        /// </summary>
        public void Log<T0>(EnumTraceLevel pLevel, string pFormat, T0 pArg0, S pS = default(S),
                            [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0);
        }

        public void Log<T0, T1>(EnumTraceLevel pLevel, string pFormat, T0 pArg0, T1 pArg1, S pS = default(S),
                                [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1);
        }

        public void Log<T0, T1, T2>(EnumTraceLevel pLevel, string pFormat, T0 pArg0, T1 pArg1, T2 pArg2, S pS = default(S),
                                    [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2);
        }

        public void Log<T0, T1, T2, T3>(EnumTraceLevel pLevel, string pFormat, T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, S pS = default(S),
                                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3);
        }

        public void Log<T0, T1, T2, T3, T4>(EnumTraceLevel pLevel, string pFormat, T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, S pS = default(S),
                                            [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4);
        }

        public void Log<T0, T1, T2, T3, T4, T5>(EnumTraceLevel pLevel, string pFormat,
                                                T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, S pS = default(S),
                                                [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5);
        }

        public void Log<T0, T1, T2, T3, T4, T5, T6>(EnumTraceLevel pLevel, string pFormat,
                                                    T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, S pS = default(S),
                                                    [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6);
        }

        public void Log<T0, T1, T2, T3, T4, T5, T6, T7>(EnumTraceLevel pLevel, string pFormat,
                                                        T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, T7 pArg7, S pS = default(S),
                                                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6, pArg7);
        }

        public void Log<T0, T1, T2, T3, T4, T5, T6, T7, T8>(EnumTraceLevel pLevel, string pFormat,
                                                            T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, T7 pArg7, T8 pArg8, S pS = default(S),
                                                            [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel,pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6, pArg7, pArg8);
        }

        public void Log<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>(EnumTraceLevel pLevel, string pFormat,
                                                                T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, T7 pArg7, T8 pArg8, T9 pArg9, S pS = default(S),
                                                                [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6, pArg7, pArg8, pArg9);
        }

        public void Log<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(EnumTraceLevel pLevel, string pFormat,
                                                  T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, T7 pArg7, T8 pArg8, T9 pArg9, T10 pArg10, S pS = default(S),
                                                  [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6, pArg7, pArg8, pArg9, pArg10);
        }

        public void Log<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(EnumTraceLevel pLevel, string pFormat,
                                                        T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, T7 pArg7, T8 pArg8, T9 pArg9, T10 pArg10, T11 pArg11, S pS = default(S),
                                                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, false, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6, pArg7, pArg8, pArg9, pArg10, pArg11);
        }

        /// <summary>
        /// Same as Log but passes true as the flag, so the entry is sent as a section; the
        /// overloads take up to eight format arguments.
        /// </summary>
        public void Section(EnumTraceLevel pLevel, string pFormat, S pS = default(S),
                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat);
        }
        /// <summary>
        /// Each Section overload differs from the matching Log overload only in that true flag.
        /// </summary>
        public void Section<T0>(EnumTraceLevel pLevel, string pFormat, T0 pArg0, S pS = default(S),
                            [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0);
        }
        public void Section<T0, T1>(EnumTraceLevel pLevel, string pFormat,
                                    T0 pArg0, T1 pArg1, S pS = default(S),
                                    [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1);
        }
        public void Section<T0, T1, T2>(EnumTraceLevel pLevel, string pFormat,
                                         T0 pArg0, T1 pArg1, T2 pArg2, S pS = default(S),
                                         [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1, pArg2);
        }
        public void Section<T0, T1, T2, T3>(EnumTraceLevel pLevel, string pFormat,
                                            T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, S pS = default(S),
                                            [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1, pArg2, pArg3);
        }
        public void Section<T0, T1, T2, T3, T4>(EnumTraceLevel pLevel, string pFormat,
                                                T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, S pS = default(S),
                                                [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4);
        }
        public void Section<T0, T1, T2, T3, T4, T5>(EnumTraceLevel pLevel, string pFormat,
                                                    T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, S pS = default(S),
                                                    [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5);
        }
        public void Section<T0, T1, T2, T3, T4, T5, T6>(EnumTraceLevel pLevel, string pFormat,
                                                        T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, S pS = default(S),
                                                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6);
        }
        public void Section<T0, T1, T2, T3, T4, T5, T6, T7>(EnumTraceLevel pLevel, string pFormat,
                                                   T0 pArg0, T1 pArg1, T2 pArg2, T3 pArg3, T4 pArg4, T5 pArg5, T6 pArg6, T7 pArg7, S pS = default(S),
                                                   [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            if (IsInitialized) AppendQueue.SendFormat(pLevel, pMethod, pFile, pLine, true, pFormat, pArg0, pArg1, pArg2, pArg3, pArg4, pArg5, pArg6, pArg7);
        }

        /// <summary>
        /// Logs an exception together with the caller's file, member and line.
        /// </summary>
        public void Log(Exception e,
                        [System.Runtime.CompilerServices.CallerFilePath]
                        string pFile = "",
                        [System.Runtime.CompilerServices.CallerMemberName]
                       string pMethod = "",
                        [System.Runtime.CompilerServices.CallerLineNumber]
                       int pLine = 0)
        {
            // This SendFormat overload receives no trace level and no format string, only the
            // caller information and the exception itself.
            if (IsInitialized) AppendQueue.SendFormat(pMethod, pFile, pLine, e);
        }

        /// <summary>
        /// Sends stat to file
        /// </summary>
        public void SendStat(EMessageState pMessageState, string pQueueName, CMessage pMessage)
        {
            if (IsInitialized) AppendQueue.SendStat(pMessageState, pQueueName, pMessage);
        }
        /// <summary>
        /// Internal entry that takes an object array whose items go to SendConcat, instead of a
        /// format string. Its parameters take the file before the method, but it forwards them in
        /// the same method-then-file order as the other methods.
        /// </summary>
        internal void Concat(EnumTraceLevel pLevel, string pFile, string pMethod, int pLine, params object[] pArgs)
        {
            if (IsInitialized) AppendQueue.SendConcat(pLevel, pMethod, pFile, pLine, pArgs);
        }
   }
}
