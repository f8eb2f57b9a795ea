/*
 * CLog through its public calls: the lines written, sections, exceptions, pre-built entries, the
 * ILogger path, levels changed at run time, file names, purge and header, timed flush and close.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;

using LibLog.Logs.Datas;
using Xunit;

namespace LibLog.Tests {
    public class LogTests : ILogger {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into its own directory.
        /// </summary>
        string Folder { get; } = CTestFiles.NewDirectory();
        CLog Target { get; set; }

        public LogFormatter GetFormat() {
            return new LogFormatter(Target);
        }

        /// <summary>
        /// Returns the line of its caller; it is called on the same line as the Log call, so the
        /// number matches the one that call records.
        /// </summary>
        static int Here([CallerLineNumber] int pLine = 0) {
            return pLine;
        }

        [Fact]
        public void Log_writes_a_line_per_entry_within_the_level() {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.treatment);
            // The pattern expects "{0}" written literally, since no argument was given; the line
            // number is padded to five digits, as in [00042].
            var line = Here(); log.Log(EnumTraceLevel.treatment, "plain {0}");
            // An error entry shows ##ERROR## where the other levels show a letter, and a null
            // argument prints as NULL.
            log.Log(EnumTraceLevel.error, "{0}+{1}={2} {3}", 1, 2, 3, (string)null);
            // Twelve arguments, with indexes past 9, give 0123456789ab.
            log.Log(EnumTraceLevel.forced, "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}", 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, "a", "b");
            // methods lies above treatment, so this entry must be dropped.
            log.Log(EnumTraceLevel.methods, "above the level");
            // The log is closed before reading so that buffered lines are on disk.
            log.Close();

            var text = CTestFiles.ReadLogs(Folder);
            Assert.Matches(new Regex(@"^\d{6};\d{2}:\d{2}:\d{2}\.\d{3};\[" + line.ToString("00000") + @"\];\d{3};LogTests;Log_writes_a_line_per_entry_within_the_level;T;plain \{0\}\r?$", RegexOptions.Multiline), text);
            Assert.Contains(";##ERROR##;1+2=3 NULL", text);
            Assert.Contains(";F;0123456789ab", text);
            Assert.DoesNotContain("above the level", text);
        }

        [Fact]
        public void Section_puts_a_dash_line_before_its_entry() {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.maximum);
            log.Section(EnumTraceLevel.methods, "part {0}", 2);
            log.Close();

            // The dash line must come right before the entry; \r?\n accepts either line ending.
            Assert.Matches(new Regex(@"^-\r?\n\d{6};.*;M;part 2\r?$", RegexOptions.Multiline), CTestFiles.ReadLogs(Folder));
        }

        [Fact]
        public void Exception_is_written_as_an_error_whatever_the_level() {
            // The level is disabled, yet Log(ex) must still write the exception as an error.
            var log = CTestFiles.Open(Folder, EnumTraceLevel.disabled);
            try {
                throw new InvalidOperationException("broken basket");
            }
            catch (Exception ex) {
                log.Log(ex);
            }
            log.Close();

            var text = CTestFiles.ReadLogs(Folder);
            Assert.Contains(";LogTests;Exception_is_written_as_an_error_whatever_the_level;##ERROR##;broken basket", text);
            // The stack trace written after the message holds this test method's name.
            Assert.Contains("Exception_is_written_as_an_error_whatever_the_level", text.Substring(text.IndexOf("broken basket")));
        }

        [Fact]
        public void Prebuilt_entry_is_written_from_its_formatter() {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.treatment);
            // The file path gives the class field "Basket", its name without folder or extension.
            new LogFormatter(log).Log(EnumTraceLevel.treatment, "/src/Orders/Basket.cs", "Fill", 42, "{0} items", 3);
            new LogFormatter(log).Log(EnumTraceLevel.methods, "/src/Orders/Basket.cs", "Fill", 43, "above the level");
            log.Close();

            var text = CTestFiles.ReadLogs(Folder);
            Assert.Contains(";[00042];", text);
            Assert.Contains(";Basket;Fill;T;3 items", text);
            Assert.DoesNotContain("above the level", text);
        }

        [Fact]
        public void ILogger_names_its_class_file_member_and_line() {
            Target = CTestFiles.Open(Folder, EnumTraceLevel.forced);
            // this.Log reaches the log through GetFormat, so Target has to be set first.
            var line = Here(); this.Log(EnumTraceLevel.forced, "{0} filled", "basket");
            Target.Close();

            var text = CTestFiles.ReadLogs(Folder);
            Assert.Contains(";[" + line.ToString("00000") + "];", text);
            Assert.Contains(";LogTests;ILogger_names_its_class_file_member_and_line;F;basket filled", text);
        }

        [Fact]
        public void Level_changed_at_run_time_rules_later_entries() {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.maximum);
            // Names are read without regard to case: "error" reads back as ERRORS.
            log.StrLevel = "error";
            Assert.Equal("ERRORS", log.StrLevel);
            log.Log(EnumTraceLevel.treatment, "dropped");
            log.StrLevel = "TREATMENTS";
            Assert.Equal("TREATMENTS", log.StrLevel);
            log.Log(EnumTraceLevel.treatment, "kept");
            log.StrLevel = "unknown";
            // An unknown name leaves the level at forced.
            Assert.Equal(EnumTraceLevel.forced, log.TraceLevel);
            log.TraceLevel = EnumTraceLevel.methods;
            log.Log(EnumTraceLevel.methods, "kept again");
            log.Close();

            var text = CTestFiles.ReadLogs(Folder);
            Assert.DoesNotContain("dropped", text);
            Assert.Contains(";T;kept", text);
            Assert.Contains(";M;kept again", text);
        }

        [Theory]
        [InlineData(FilePeriodicity.PerDay, @"^app_\d{6}\.log$")]
        [InlineData(FilePeriodicity.PerHour, @"^app_\d{6}_\d{2}h\.log$")]
        [InlineData(FilePeriodicity.PerMonth, @"^app_\d{4}\.log$")]
        public void File_is_named_after_its_period(FilePeriodicity pPeriodicity, string pPattern) {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.forced, pPeriodicity);
            log.Log(EnumTraceLevel.forced, "entry");
            log.Close();

            var file = Assert.Single(Directory.GetFiles(Folder));
            Assert.Matches(pPattern, Path.GetFileName(file));
            Assert.StartsWith("app_" + DateTime.Now.ToString("yyMM"), Path.GetFileName(file));
        }

        [Fact]
        public void Opening_purges_old_files_of_the_log_and_writes_the_header() {
            // All three files are set 40 days old, then recent is brought back to one day; only
            // old should go, and other belongs to another log name, so it stays too.
            var old = Path.Combine(Folder, "app_200101.log");
            var recent = Path.Combine(Folder, "app_200102.log");
            var other = Path.Combine(Folder, "other_200101.log");
            foreach (var file in new[] { old, recent, other }) {
                File.WriteAllText(file, "x");
                File.SetLastWriteTime(file, DateTime.Now.AddDays(-40));
            }
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-1));

            var log = CTestFiles.Open(Folder, EnumTraceLevel.forced, FilePeriodicity.PerDay, true);
            log.Log(EnumTraceLevel.forced, "after the header");
            log.Close();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(other));
            var text = File.ReadAllText(Path.Combine(Folder, "app_" + DateTime.Now.ToString("yyMMdd") + ".log"));
            // Singleline lets .* cross lines: the header sections must come before the first
            // entry.
            Assert.Matches(new Regex("VERSIONS.*TIMEZONE.*DISK INFOS.*ASSEMBLIES.*after the header", RegexOptions.Singleline), text);
        }

        [Fact]
        public void Single_entry_reaches_its_file_without_close() {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.forced);
            // There is no Close here: the loop polls up to 100 times, 100 ms apart (about 10 s),
            // for the timed flush to write the entry.
            log.Log(EnumTraceLevel.forced, "flushed by the timer");

            var written = false;
            for (var i = 0; i < 100 && !written; i++) {
                Thread.Sleep(100);
                written = CTestFiles.ReadLogs(Folder).Contains("flushed by the timer");
            }
            log.Close();
            Assert.True(written);
        }

        [Fact]
        public void Close_writes_what_is_buffered_and_calls_outside_the_log_write_nothing() {
            // Entries before Initialize or after Close are dropped, and Close on a log that is not
            // open must not throw.
            var log = new CLog();
            log.Log(EnumTraceLevel.forced, "before initialize");
            log.Close();
            log.Initialize(Folder, "app", EnumTraceLevel.forced, FilePeriodicity.PerDay, 30, false, false);
            log.Log(EnumTraceLevel.forced, "buffered");
            log.Close();
            log.Log(EnumTraceLevel.forced, "after close");
            log.Close();

            var text = CTestFiles.ReadLogs(Folder);
            Assert.Contains("buffered", text);
            Assert.DoesNotContain("before initialize", text);
            Assert.DoesNotContain("after close", text);
        }

        [Fact]
        public void Format_with_a_missing_argument_leaves_the_log_running() {
            var log = CTestFiles.Open(Folder, EnumTraceLevel.forced);
            // "{1}" with a single argument cannot be formatted; the next entry must still be
            // written.
            log.Log(EnumTraceLevel.forced, "{1}", "only one");
            log.Log(EnumTraceLevel.forced, "still {0}", "running");
            log.Close();

            Assert.Contains(";F;still running", CTestFiles.ReadLogs(Folder));
        }
    }
}
