/*
 * Message types for the append queue, each recording where and when a log call happened so its
 * text can be built later. MAppendConsole is the base of the trace-line messages and maps a trace
 * level to a short code. MCompute, MConcat and MFormat capture thread id, source file name, sync
 * name and the message being processed at construction. Their Append writes one line: a newline,
 * then date, line number, thread id, optional sync name, optional message and hash, class, method
 * and level code, each followed by SEPARATOR, then the payload. MStat writes a statistics record
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using LibLog.Abstract;
using LibLog.Abstract.Datas;
using LibLog.Formatters.Customs;
using LibLog.Logs.Datas;
using LibLog.Logs.Append.Datas;

namespace LibLog.Logs.Append
{
    public class MAppend : CMessage<EAppend>
    {
        public MAppend()
            : base()
        {

        }
    }

    /// <summary>
    /// Holds no fields; only its type and the FLUSH value in its attribute identify it.
    /// </summary>
    [Abstract.Message(EAppend.FLUSH)]
    public class MFlush : MAppend
    {
        public MFlush()
        {
        }
    }

    /// <summary>
    /// A message for loguer append
    /// </summary>
    public abstract class MAppendConsole : MAppend
    {
        protected abstract EnumTraceLevel Level {get;set;}
        /// <summary>
        /// Subclasses put their whole line into the builder here; Append only forwards to it, so
        /// every trace message kind is written through the same entry point.
        /// </summary>
        protected abstract void AppendInternal(StringBuilder pBuilder);

        /// <summary>
        /// Append a data to loguer file
        /// </summary>
        /// <param name="pBuilder"></param>
        public void Append(StringBuilder pBuilder)
        {
            this.AppendInternal(pBuilder);
        }

        /// <summary>
        /// Maps the level to the code printed in each line; error gets a wider marker so error
        /// lines stand out, and maximum as well as any value not listed falls back to "X".
        /// </summary>
        protected string GetLogLevelCode()
        {
            switch (Level)
            {
                case EnumTraceLevel.forced:
                    return @"F";
                case EnumTraceLevel.error:
                    return @"##ERROR##";
                case EnumTraceLevel.treatment:
                    return @"T";
                case EnumTraceLevel.methods:
                    return @"M";
                case EnumTraceLevel.maximum:
                default:
                    return @"X";
            }
        }
    }

    /// <summary>
    /// A message for loguer append
    /// </summary>
    [LibLog.Abstract.Message(EAppend.COMPUTE)]
    public class MCompute : MAppendConsole
    {
        /// <summary>
        /// The formatter
        /// </summary>
        LogFormatter Formatter { get; set; }

        /// <summary>
        /// Allow thread code
        /// </summary>
        int ThreadId { get; set; }

        /// <summary>
        /// Synchronisation name
        /// </summary>
        string SyncName { get; set; }

        /// <summary>
        /// Current message
        /// </summary>
        CMessage CurrentMessage { get; set; }

        /// <summary>
        /// The level is not stored here but forwarded to the formatter, so the code printed is
        /// whatever the formatter's TraceLevel is when Append runs.
        /// </summary>
        protected override EnumTraceLevel Level
        {
            get { return this.Formatter.TraceLevel;}
            set
            {
                this.Formatter.TraceLevel = value;
            }
        }

        string Class { get; set; }

        /// <summary>
        /// Only the thread id, the class name and the sync details are captured now; line, method
        /// and message text are read from the formatter when the line is appended, so changes made
        /// to the formatter in between show up in the output.
        /// </summary>
        public MCompute(LogFormatter pLogFormatter, CSync pSync)
            : base()
        {
            this.Formatter = pLogFormatter;

            //Get the thread Id
            this.ThreadId = Thread.CurrentThread.ManagedThreadId;

            // The file name without directory or extension stands in for the class name, so a path
            // ending in Orders\Basket.cs gives Basket.
            Class = Path.GetFileNameWithoutExtension(this.Formatter.File);

            //Sync and message
            if (pSync != null)
            {
                // Captured here so the line names the message that was being processed when the
                // log call was made, not when the line is written.
                this.SyncName = pSync.Name;
                this.CurrentMessage = pSync.ProcessedMessage;
            }
        }

        /// <summary>
        /// The message text comes from Formatter.Compute, which is called only at this point, after
        /// all the fixed fields.
        /// </summary>
        protected override void AppendInternal(StringBuilder pBuilder)
        {
            pBuilder.AppendLine();

            pBuilder.AppendFormat(CLogFormatter.DATE_FORMAT, this.Timestamp);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendFormat(CLogFormatter.LINE_FORMAT, this.Formatter.Line);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendFormat(CLogFormatter.THREAD_FORMAT, this.ThreadId);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            if(this.SyncName != null)
            {
                pBuilder.Append(this.SyncName);
                pBuilder.Append(CLogFormatter.SEPARATOR);
            }

            if(this.CurrentMessage != null)
            {
                pBuilder.Append(this.CurrentMessage.ToStringMessage());
                pBuilder.Append(CLogFormatter.SEPARATOR);

                pBuilder.Append(this.CurrentMessage.ToStringHash());
                pBuilder.Append(CLogFormatter.SEPARATOR);
            }

            pBuilder.Append(this.Class);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.Formatter.Method);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.GetLogLevelCode());
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.Formatter.Compute());
        }
    }

    [LibLog.Abstract.Message(EAppend.CONCAT)]
    public class MConcat : MAppendConsole
    {
        string Class { get; set; }

        string Method { get; set; }

        int Line { get; set; }

        int ThreadId { get; set; }

        string SyncName { get; set; }

        CMessage CurrentMessage { get; set; }

        Object[] Parameters { get; set; }

        protected override EnumTraceLevel Level { get; set; }

        /// <summary>
        /// Caller-info attributes fill method, source path and line when the caller leaves them
        /// out. Because these come before the params array, positional values after pLevel bind to
        /// pMethod, pFile, pLine and pSync first, so parameter values must follow explicit values
        /// for those or be passed by name as pParameters.
        /// </summary>
        public MConcat(EnumTraceLevel pLevel, [CallerMemberName] string pMethod = null, [CallerFilePath] string pFile = null, [CallerLineNumber] int pLine = 0, CSync pSync = null, params Object[] pParameters)
            : base()
        {
            this.Level = pLevel;

            this.Parameters = pParameters;

            this.ThreadId = Thread.CurrentThread.ManagedThreadId;

            this.Method = pMethod;

            this.Class = Path.GetFileNameWithoutExtension(pFile);

            this.Line = pLine;

            //Sync and message
            if (pSync != null)
            {
                this.SyncName = pSync.Name;
                this.CurrentMessage = pSync.ProcessedMessage;
            }
        }

        protected override void AppendInternal(StringBuilder pBuilder)
        {
            pBuilder.AppendLine();

            pBuilder.AppendFormat(CLogFormatter.DATE_FORMAT, this.Timestamp);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendFormat(CLogFormatter.LINE_FORMAT, this.Line);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendFormat(CLogFormatter.THREAD_FORMAT, this.ThreadId);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            if (this.SyncName != null)
            {
                pBuilder.Append(this.SyncName);
                pBuilder.Append(CLogFormatter.SEPARATOR);
            }

            if (this.CurrentMessage != null)
            {
                pBuilder.Append(this.CurrentMessage.ToStringMessage());
                pBuilder.Append(CLogFormatter.SEPARATOR);

                pBuilder.Append(this.CurrentMessage.ToStringHash());
                pBuilder.Append(CLogFormatter.SEPARATOR);
            }

            pBuilder.Append(this.Class);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.Method);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.GetLogLevelCode());
            pBuilder.Append(CLogFormatter.SEPARATOR);

            // Parameters are concatenated with no separator and null entries print as NULL, so
            // {"count=", 3, null} gives count=3NULL.
            if (this.Parameters != null)
            {
                foreach (Object lObj in this.Parameters)
                {
                    if (lObj == null)
                        pBuilder.Append("NULL");
                    else
                        pBuilder.Append(lObj);
                }
            }
        }
    }

    /// <summary>
    /// A message for loguer append
    /// </summary>
    [LibLog.Abstract.Message(EAppend.FORMAT)]
    public class MFormat : MAppendConsole
    {
        string Class { get; set; }

        string Method { get; set; }

        int Line { get; set; }

        int ThreadId { get; set; }

        string SyncName { get; set; }

        CMessage CurrentMessage { get; set; }

        /// <summary>
        /// The format
        /// </summary>
        string Format { get; set; }

        /// <summary>
        /// Parameters
        /// </summary>
        Object[] Parameters { get; set; }

        protected override EnumTraceLevel Level { get; set; }

        bool SkipLine { get; set; }

        /// <summary>
        /// Exception shortcut: error level, no "-" line, and the exception format filled with the
        /// exception message, a newline and the stack trace.
        /// </summary>
        public MFormat(string pMethod, string pFile, int pLine, Exception e, CSync pSync = null)
            : this(EnumTraceLevel.error, pMethod, pFile, pLine, false, pSync, CLogFormatter.EXCEPTION_FORMAT, new Object[] { e.Message, Environment.NewLine, e.StackTrace })
        {
        }

        /// <summary>
        /// pSkipLine makes Append put a line holding only "-" before the record, setting it apart
        /// from the previous one.
        /// </summary>
        public MFormat(EnumTraceLevel pLevel, string pMethod, string pFile, int pLine, bool pSkipLine, CSync pSync, string pFormat, params Object[] pParameters)
            : base()
        {
            this.SkipLine = pSkipLine;

            this.Level = pLevel;

            this.Format = pFormat;

            this.Parameters = pParameters;

            this.ThreadId = Thread.CurrentThread.ManagedThreadId;

            this.Method = pMethod;

            this.Class = Path.GetFileNameWithoutExtension(pFile);

            this.Line = pLine;

            //Sync and message
            if (pSync != null)
            {
                this.SyncName = pSync.Name;
                this.CurrentMessage = pSync.ProcessedMessage;
            }
        }

        protected override void AppendInternal(StringBuilder pBuilder)
        {
            pBuilder.AppendLine();

            if (this.SkipLine)
                pBuilder.AppendLine("-");

            pBuilder.AppendFormat(CLogFormatter.DATE_FORMAT, this.Timestamp);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendFormat(CLogFormatter.LINE_FORMAT, this.Line);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendFormat(CLogFormatter.THREAD_FORMAT, this.ThreadId);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            if (this.SyncName != null)
            {
                pBuilder.Append(this.SyncName);
                pBuilder.Append(CLogFormatter.SEPARATOR);
            }

            if (this.CurrentMessage != null)
            {
                pBuilder.Append(this.CurrentMessage.ToStringMessage());
                pBuilder.Append(CLogFormatter.SEPARATOR);

                pBuilder.Append(this.CurrentMessage.ToStringHash());
                pBuilder.Append(CLogFormatter.SEPARATOR);
            }

            pBuilder.Append(this.Class);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.Method);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.GetLogLevelCode());
            pBuilder.Append(CLogFormatter.SEPARATOR);

            // With no parameters the format is written as it is, so braces in it are not read as
            // placeholders: "{0} left" prints literally.
            if (this.Parameters == null
                ||
                this.Parameters.Length == 0
                )
            {
                pBuilder.Append(this.Format);
                return;
            }

            // The format is applied with CNullFormatter.Instance as provider. A mismatched format,
            // such as "{1}" with a single parameter, throws; the exception is swallowed and
            // reported through CTrace instead, and the fields already appended for this line stay
            // in the builder.
            try
            {
                pBuilder.AppendFormat(CNullFormatter.Instance, this.Format, this.Parameters);
            }
            catch
            {
                //Error in format
                if (this.CurrentMessage != null)
                    CTrace.Log(EnumTraceLevel.error, "incorrect format <class={0}, method={1}, line={2}, parameters={3}, format={4}, thread={5}, sync={6}, message={7}>",
                        this.Class, this.Method, this.Line, this.Parameters.Length, this.Format, this.ThreadId, this.SyncName, this.CurrentMessage.GetMessage());
                else
                    CTrace.Log(EnumTraceLevel.error, "incorrect format <class={0}, method={1}, line={2}, parameters={3}, format={4}, thread={5}>",
                        this.Class, this.Method, this.Line, this.Parameters.Length, this.Format, this.ThreadId);

                // Each parameter is then logged on its own, numbered from 0; a separate try per
                // parameter means one whose ToString throws is logged as <ERROR> and the rest are
                // still reported.
                for (int i = 0; i < this.Parameters.Length; i++)
                {
                    try
                    {
                        object lObj = Parameters[i];
                        string lMsg = "NULL";

                        if (lObj != null)
                            lMsg = lObj.ToString();

                        //Display the parameter number
                        CTrace.Log(EnumTraceLevel.error, "incorrect format parameter #{0}={1}", i, lMsg);
                    }
                    catch
                    {
                        //Display the parameter number
                        CTrace.Log(EnumTraceLevel.error, "incorrect format parameter #{0}=<ERROR>", i);
                    }
                }
            }
        }
    }

    [Abstract.Message(EAppend.STAT)]
    public class MStat : MAppend
    {
        string QueueName { get; set; }
        CMessage CurrentMessage { get; set; }

        EMessageState State { get; set; }

        CSync Sync { get; set; }

        string LinkedMessageIdentifier { get; set; }

        /// <summary>
        /// The sync is read from CSync.CURRENT at construction rather than passed in, and only the
        /// identifier of a linked message is kept, not the message itself.
        /// </summary>
        public MStat(EMessageState pMessageState, string pQueueName, CMessage pMessage)
            : base()
        {
            this.QueueName = pQueueName;
            this.CurrentMessage = pMessage;

            this.State = pMessageState;

            this.Sync = CSync.CURRENT;

            if (pMessage.LinkedMessage != null)
            {

                LinkedMessageIdentifier = pMessage.LinkedMessage.Identifier;
            }
        }

        /// <summary>
        /// Writes one record with a SEPARATOR after every field, empty ones included, so fields
        /// keep their positions: with no sync and no linked message, two separators follow each
        /// other at those places. The timestamp is written with DateTime.ToBinary, a 64-bit value
        /// that keeps the DateTime kind and can be read back with DateTime.FromBinary. The record
        /// ends with a newline, unlike the trace lines, which begin with one.
        /// </summary>
        public void Append(StringBuilder pBuilder)
        {
            //Format : Timestamp + cr + Tick + cr + identifier + cr + Queue + cr + Message + cr + State + cr + Sync + cr + linked message + cr + parameters + cr + cr

            pBuilder.Append(this.Timestamp.ToBinary());
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.Tick);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.CurrentMessage.Identifier);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.QueueName);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.CurrentMessage.GetMessage());
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.State);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            if(this.Sync != null)
                pBuilder.Append(this.Sync.Name);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            if(this.LinkedMessageIdentifier != null)
                pBuilder.Append(this.LinkedMessageIdentifier);
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.Append(this.CurrentMessage.ToStringParameters());
            pBuilder.Append(CLogFormatter.SEPARATOR);

            pBuilder.AppendLine();
        }
    }
}
