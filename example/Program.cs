/*
 * Short example of the library as an application uses it: statistics first, then a log in the
 * directory given as first argument, written through Log, Section, Log(exception) and an ILogger
 * class; a health check of the queues, then the log and the queues closed, and the path of each
 * file written printed.
 */
using System;
using System.IO;

using LibLog.Abstract;
using LibLog.Logs.Datas;

namespace Example {
    class COrders : ILogger {
        CLog Target { get; set; }

        public COrders(CLog pLog) {
            Target = pLog;
        }

        public LogFormatter GetFormat() {
            return new LogFormatter(Target);
        }

        public void Ship(int pCount) {
            this.Log(EnumTraceLevel.treatment, "{0} orders shipped", pCount);
        }
    }

    class Program {
        static void Main(string[] pArgs) {
            var directory = Path.GetFullPath(pArgs[0]);
            Directory.CreateDirectory(directory);
            // The statistics log is written under statistics/ in the current directory.
            Environment.CurrentDirectory = directory;
            Queues.ActivateStatistics(7);

            var log = new CLog();
            log.Initialize(directory, EnumTraceLevel.maximum, FilePeriodicity.PerDay, 30);

            log.Log(EnumTraceLevel.forced, "example started with {0} argument(s): {1}", pArgs.Length, directory);
            log.Section(EnumTraceLevel.treatment, "shipping");
            new COrders(log).Ship(3);
            try {
                throw new InvalidOperationException("example failure");
            }
            catch (Exception ex) {
                log.Log(ex);
            }

            foreach (var handle in Queues.Check()) {
                Console.WriteLine("queue {0}: {1}", handle.Queue.Name, handle.Result ? "running" : "not answering");
            }

            log.Close();
            Queues.Close();

            foreach (var file in Directory.GetFiles(directory, "*.log", SearchOption.AllDirectories)) {
                Console.WriteLine(file);
            }
        }
    }
}
