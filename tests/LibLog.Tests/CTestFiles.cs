/*
 * Temporary log directories for the tests, and the text of the logs written there.
 */
using System;
using System.IO;
using System.Linq;

using LibLog.Logs.Datas;

namespace LibLog.Tests {
    static class CTestFiles {
        public static string NewDirectory() {
            // Each call gives a fresh directory named by a 32-digit GUID, so tests never read each
            // other's files.
            var directory = Path.Combine(Path.GetTempPath(), "liblog-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        public static CLog Open(string pDirectory, EnumTraceLevel pLevel, FilePeriodicity pPeriodicity = FilePeriodicity.PerDay, bool pDisplayHeaders = false) {
            var log = new CLog();
            // Every test log is named "app", which the file-name and purge tests rely on.
            log.Initialize(pDirectory, "app", pLevel, pPeriodicity, 30, false, pDisplayHeaders);
            return log;
        }

        public static string ReadLogs(string pDirectory) {
            // Only *.log files at the top level are read, joined in name order.
            return string.Concat(Directory.GetFiles(pDirectory, "*.log").OrderBy(file => file).Select(File.ReadAllText));
        }
    }
}
