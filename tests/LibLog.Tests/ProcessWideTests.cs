/*
 * Calls on the process-wide registry of queues: statistics, health check and close all. They stop
 * or watch every queue, so they run alone, after the other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using LibLog.Abstract;
using LibLog.Logs.Datas;
using Xunit;

namespace LibLog.Tests {
    /// <summary>
    /// DisableParallelization keeps these tests from running alongside any other collection.
    /// </summary>
    [CollectionDefinition("process-wide", DisableParallelization = true)]
    public class ProcessWideCollection {
    }

    [Collection("process-wide")]
    public class ProcessWideTests {
        [Fact]
        public void Statistics_record_what_a_collecting_log_receives_and_processes() {
            var folder = CTestFiles.NewDirectory();
            // The statistics log is written under statistics/ in the current directory.
            Environment.CurrentDirectory = folder;
            Queues.ActivateStatistics(1);
            var log = new CLog();
            // The name given here appears in the statistics as APPEND_COUNTED, and true makes this
            // log collect statistics.
            log.Initialize("COUNTED", Path.Combine(folder, "logs"), "app", EnumTraceLevel.forced, FilePeriodicity.PerDay, 30, true, false);
            log.Log(EnumTraceLevel.forced, "counted");
            log.Close();
            // Closing the queues writes out the statistics before the file is read.
            Queues.Close();

            var file = Assert.Single(Directory.GetFiles(Path.Combine(folder, "statistics")));
            Assert.Matches(@"stats_\d{6}_\d{2}h\.log$", file);
            var text = File.ReadAllText(file);
            foreach (var state in new[] { "IN", "PROCESS", "OUT" }) {
                // Each state must have its own line for the FORMAT message on APPEND_COUNTED, with
                // the last fields empty.
                Assert.Matches(@"(?m)^-?\d+;\d+;[0-9a-f-]{36};APPEND_COUNTED;FORMAT;" + state + ";[A-Z_]*;;;$", text);
            }
        }

        [Fact]
        public void Check_answers_for_running_and_stopped_queues_not_excepted() {
            var running = new QOrders("CHECK_RUNNING", Priority.Normal);
            var stopped = new QOrders("CHECK_STOPPED", Priority.High);
            var excepted = new QOrders("CHECK_EXCEPTED", Priority.Low);
            foreach (var queue in new[] { running, stopped, excepted }) {
                queue.Start();
            }
            // A stopped worker has left its loop, so the CHECK sent to it is never processed and
            // its handle stays unset, yet Stop does not remove the queue from the registry.
            stopped.Stop();

            // The queue passed here is left out of the check.
            var handles = Queues.Check(excepted);
            // The queues still running are stopped so they do not outlive the test.
            running.Stop();
            excepted.Stop();

            Assert.True(handles.Single(handle => handle.Queue == running).Result);
            Assert.False(handles.Single(handle => handle.Queue == stopped).Result);
            Assert.DoesNotContain(handles, handle => handle.Queue == excepted);
        }

        [Fact]
        public void Close_stops_every_queue_low_priority_first_and_writes_each_log() {
            var order = new List<string>();
            foreach (var priority in new[] { Priority.High, Priority.Normal, Priority.Low }) {
                // Each queue adds its name to order when it stops.
                new QOrders("CLOSE_" + priority, priority) { StopOrder = order }.Start();
            }
            var folder = CTestFiles.NewDirectory();
            var log = CTestFiles.Open(folder, EnumTraceLevel.forced);
            log.Log(EnumTraceLevel.forced, "closed with the queues");

            Queues.Close();

            // Low priority stops first, then Normal, then High.
            Assert.Equal(new[] { "CLOSE_Low", "CLOSE_Normal", "CLOSE_High" }, order);
            // The log was never closed; Queues.Close must still write its entry.
            Assert.Contains("closed with the queues", CTestFiles.ReadLogs(folder));
        }
    }
}
