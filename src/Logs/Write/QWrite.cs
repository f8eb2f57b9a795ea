/*
 * Runs on a queue and appends log text to one file in a log directory, opening, writing and
 * closing the file for every piece of text. An open message must come first: it sets the target
 * path, removes matching logs older than MaxDelay days and writes an optional environment header.
 * Write messages handled before any open are dropped, because no path is set yet. ProcessInternal
 * routes incoming messages to the write or open handler, and stopping the queue appends two
 * newlines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LibLog.Abstract;
using Microsoft.Win32;

namespace LibLog.Logs.Write
{
    public class QWrite : CQueue
    {
        /// <summary>
        /// Non-null only inside a single ProcessWrite call; each write clears and closes it, even
        /// when the write throws, so the file is never held open between messages.
        /// </summary>
        StreamWriter Writer { get; set; }
        string Filename { get; set; }

        public string LogDirectory { get; private set; }

        /// <summary>
        /// Built from LogDirectory and Filename when an open message is handled; while it is null,
        /// ProcessWrite writes nothing.
        /// </summary>
        string Filepath {  get; set; }

        /// <summary>
        /// Age limit in days, compared against the days since each matching log file was last
        /// written.
        /// </summary>
        internal int MaxDelay { get; set; }

        private bool DisplayHeaders { get; set; }

        private System.Reflection.Assembly CallingAssembly { get; set; }

        /// <summary>
        /// The log directory is created at once, so a directory that cannot be created makes the
        /// constructor throw rather than the first write.
        /// </summary>
        public QWrite(string pName, string pDirectory, int pMaxDelay, bool pCollectStatistics, bool pDisplayHeaders) : base(pName, Priority.High, pCollectStatistics)
        {
            this.LogDirectory = pDirectory;
            this.MaxDelay = pMaxDelay;

            DisplayHeaders = pDisplayHeaders;

            this.CreateDirectory();

            // Walks the stack from the innermost frame outward and keeps the first method whose
            // declaring type lives in an assembly other than this library, which is the code that
            // created the writer; if every frame belongs to this library, CallingAssembly stays
            // null and the header omits the VERSION line.
            var frames = new System.Diagnostics.StackTrace().GetFrames();
            System.Reflection.Assembly currAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            foreach (System.Diagnostics.StackFrame frame in frames)
            {
                var method = frame.GetMethod();

                System.Reflection.Assembly newAssembly = method.DeclaringType.Assembly;
                if (newAssembly != currAssembly)
                {
                    CallingAssembly = newAssembly;
                    break;
                }
            }            
        }

        private void CreateDirectory()
        {
            if (!Directory.Exists(LogDirectory))
                Directory.CreateDirectory(LogDirectory);
        }

        private string ReadNetVersion()
        {
            // Reads the version from the registry key used by .NET Framework 4 and later; without
            // that key it lists the subkey names under NDP joined with "; ", and returns "Unknown"
            // when neither key exists.
            string lSubKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

            using (var lKey = Registry.LocalMachine.OpenSubKey(lSubKey))
            {
                if (lKey != null)
                    return lKey.GetValue("Version").ToString();
            }

            lSubKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

            using (var lKey = Registry.LocalMachine.OpenSubKey(lSubKey))
            {
                if (lKey != null)
                    return string.Join("; ", lKey.GetSubKeyNames());
            }

            return "Unknown";
        }

        private string ReadOSFullName()
        {
            string lSubKey = @"Software\Microsoft\Windows NT\CurrentVersion";

            using (var lKey = Registry.LocalMachine.OpenSubKey(lSubKey))
            {
                if (lKey != null)
                    return lKey.GetValue("productName").ToString();
            }

            return "Unknown";
        }

        /// <summary>
        /// pFileFormat is a regular expression tested against each full path returned by GetFiles,
        /// directory included, and only files with the .log extension are looked at.
        /// </summary>
        private void DeleteFiles(string pFileFormat)
        {
            string[] lListe = System.IO.Directory.GetFiles(LogDirectory, "*.log");

            Regex lRegex = new Regex(pFileFormat);

            foreach(string s in lListe)
            {
                if(lRegex.IsMatch(s))
                {
                    System.IO.FileInfo lInfo = new System.IO.FileInfo(s);
                    // Age in fractional days; with MaxDelay 7, a file last written 7.5 days ago is
                    // deleted while one written exactly 7 days ago is kept, because the test is
                    // strictly greater.
                    double lAge = DateTime.Now.Subtract(lInfo.LastWriteTime).TotalDays;

                    if (lAge > this.MaxDelay)
                        System.IO.File.Delete(s);
                }
            }
        }

        /// <summary>
        /// Builds the whole header in memory and writes it with a single ProcessWrite call, which
        /// only works once Filepath is set; ProcessOpen sets it before calling this.
        /// </summary>
        private void WriteHeaders()
        {
            if (!DisplayHeaders)
                return;

            StringBuilder lTempBuilder = new StringBuilder();

            lTempBuilder.AppendLine(@" ----------------------------------- VERSIONS ----------------------------------------");

            System.Reflection.Assembly[] lAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            // The assembly found in the constructor gets its own VERSION line and is skipped in
            // the assembly list further down.
            System.Reflection.Assembly lCallingAssembly = this.CallingAssembly;
            if (lCallingAssembly != null)
            {
                System.Reflection.AssemblyName lCallingName = lCallingAssembly.GetName();
                lTempBuilder.AppendLine();

                lTempBuilder.AppendLine(" VERSION\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0{0} {1}", lCallingName.Name, lCallingName.Version);
            }

            var lOSVersion = System.Environment.OSVersion;

            string lNetVersion = ReadNetVersion();

            string lOSFullName = ReadOSFullName();

            lTempBuilder.AppendLine();

            lTempBuilder.AppendLine(" OS Version\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0{0}", lOSVersion.VersionString);

            lTempBuilder.AppendLine(" OS Name\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0{0}", lOSFullName);

            lTempBuilder.AppendLine(" Framework .Net\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0{0}", lNetVersion);

            lTempBuilder.AppendLine();

            lTempBuilder.AppendLine(@" ----------------------------------- TIMEZONE ----------------------------------------");

            lTempBuilder.AppendLine();

            //https://msdn.microsoft.com/en-us/library/bb397753(v=vs.110).aspx

            var lZone = TimeZoneInfo.Local;
            var lLast = DateTime.Now;
            var lOffset = lZone.GetUtcOffset(lLast);
            string lSign = "+";
            // The sign comes from the whole offset, and hours and minutes are printed as absolute
            // values, so an offset of minus three and a half hours, whose Hours is -3 and Minutes
            // -30, prints as -03:30.
            if (lOffset.Ticks < 0)
                lSign = "-";
            
            lTempBuilder.AppendLine(" Timezone\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0{0}", lZone.StandardName);
            lTempBuilder.AppendLine(" UTC offset          {2}{0:00}:{1:00}", Math.Abs(lOffset.Hours), Math.Abs(lOffset.Minutes), lSign);
            lTempBuilder.AppendLine(" Local date          {0:yyyyMMdd HH:mm}", lLast);

            lTempBuilder.AppendLine();

            lTempBuilder.AppendLine(@" ---------------------------------- DISK INFOS ---------------------------------------");

            lTempBuilder.AppendLine();

            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                lTempBuilder.AppendLine(" Drive {0}", drive.Name);

                // Drives that are not ready, such as an empty removable drive, get only their name
                // line, since reading label, format or sizes from them throws.
                if (drive.IsReady == true)
                {
                    lTempBuilder.AppendLine("  Volume label: {0}", drive.VolumeLabel);
                    lTempBuilder.AppendLine("  File system: {0}", drive.DriveFormat);

                    // Byte counts are right-aligned in a 15-character column so the three size
                    // lines line up.
                    lTempBuilder.AppendLine("  Available space to current user:{0, 15} bytes", drive.AvailableFreeSpace);

                    lTempBuilder.AppendLine("  Total available space:          {0, 15} bytes", drive.TotalFreeSpace);

                    lTempBuilder.AppendLine("  Total size of drive:            {0, 15} bytes", drive.TotalSize);
                }
            }

            lTempBuilder.AppendLine();

            lTempBuilder.AppendLine(@" ---------------------------------- ASSEMBLIES ---------------------------------------");

            lTempBuilder.AppendLine();

            foreach (System.Reflection.Assembly lAssembly in lAssemblies)
            {
                if (lAssembly == lCallingAssembly)
                    continue;

                lTempBuilder.AppendLine(" {0}", lAssembly.FullName);
            }

            lTempBuilder.AppendLine();

            lTempBuilder.AppendLine(@" -------------------------------------------------------------------------------------");

            lTempBuilder.AppendLine();

            this.ProcessWrite(lTempBuilder.ToString());
        }

        /// <summary>
        /// Send a message to the queue
        /// </summary>
        /// <param name="pBuilder"></param>
        public void SendWrite(StringBuilder pBuilder)
        {
            MWrite lMessage = new MWrite() { Write = pBuilder.ToString() };
            this.Send(lMessage);
        }

        public void SendOpen(string pFilename, string pFileFormat)
        {
            MOpen lMessage = new MOpen() {Filename = pFilename, FileFormat = pFileFormat};
            this.Send(lMessage);
        }

        /// <summary>
        /// When Get&lt;EWrite&gt; returns null the message is handed to the base class unchanged;
        /// otherwise its enum value decides which concrete type it is cast to.
        /// </summary>
        protected override void ProcessInternal(CMessage pMessage)
        {
            CMessage<EWrite> lMessage = pMessage.Get<EWrite>();

            if (lMessage == null)
            {
                base.ProcessInternal(pMessage);
                return;
            }

            switch(lMessage.Message)
            {
                case EWrite.WRITE:
                    this.ProcessWrite(lMessage as MWrite);
                    break;
                case EWrite.OPEN:
                    this.ProcessOpen(lMessage as MOpen);
                    break;
            }
        }

        private void ProcessOpen(MOpen pMessage)
        {
            // The path is replaced on every open, so later writes go to the newly named file; old
            // files are removed before the header is written.
            this.Filename = pMessage.Filename;

            this.Filepath = System.IO.Path.Combine(this.LogDirectory, this.Filename);

            this.DeleteFiles(pMessage.FileFormat);

            this.WriteHeaders();
        }


        /// <summary>
        /// Write a message with the transactional file
        /// </summary>
        /// <param name="pMessage"></param>
        private void ProcessWrite(MWrite pMessage)
        {
            this.ProcessWrite(pMessage.Write);
        }

        /// <summary>
        /// Opens the file in append mode with the system default encoding and an 8192-byte buffer,
        /// writes, and closes it straight away, which pushes each message into the file; the
        /// directory is re-created first in case it was removed while the queue was running.
        /// </summary>
        private void ProcessWrite(string pMessage)
        {
            if (this.Writer == null && this.Filepath != null)
            {
                this.CreateDirectory();
                this.Writer = new StreamWriter(this.Filepath, true, Encoding.Default, 8192);
            }

            if (this.Writer != null)
            {
                using (StreamWriter lWriter = this.Writer)
                {
                    this.Writer = null;
                    lWriter.Write(pMessage);
                }
            }
        }

        /// <summary>
        /// Close the transactional file at end of process
        /// </summary>
        protected override void ProcessStop(Abstract.Datas.CSync pSync)
        {
            // Base stop handling runs first, then two newlines are appended, leaving a blank gap
            // before whatever is written to this file next.
            base.ProcessStop(pSync);

            this.ProcessWrite(Environment.NewLine);
            this.ProcessWrite(Environment.NewLine);
        }
    }
}
