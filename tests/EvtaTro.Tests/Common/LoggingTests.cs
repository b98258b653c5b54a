/*
 * Tests two loggers. Logger writes EvtaTro_Log.log through log4net, keeps a JSON list of its
 * newest entries capped by logEntryLimitForITS, and deletes rolled files older than its retention.
 * Log writes one ICD_Log file per day, offers its last ten lines through the static LastLines, and
 * deletes files past its retention. Each test uses its own temporary folder, which is removed
 * after log4net has been shut down.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZENLELIX.Common;
using ZENLELIX.Common.Logging;

namespace EvtaTro.Tests.Common
{
    public class LoggingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test writes to a fresh folder named
        /// by a new Guid.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EvtaTroLogTests", Guid.NewGuid().ToString("N"));

        public LoggingTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Shutting the repository down closes the log4net files so the folder can be deleted;
            // an IOException during deletion is ignored so that cleanup cannot fail a test.
            log4net.LogManager.GetRepository().Shutdown();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void Logger_WritesItsFileAndKeepsTheNewestEntriesFirst()
        {
            // With a limit of 3, five Info entries leave "entry 5", "entry 4" and "entry 3",
            // newest first. The Debug entry appears neither in the list nor in the file.
            var logger = new Logger("EvtaTro", folder, logEntryLimitForITS: 3);

            for (var i = 1; i <= 5; i++)
            {
                logger.Info("entry " + i);
            }
            logger.Debug("not at Info level");

            var lastLines = JArray.Parse(logger.LastLines);
            Assert.Equal(new[] { "entry 5", "entry 4", "entry 3" }, lastLines.Select(l => (string)l["Message"]));
            Assert.Equal("INFO", (string)lastLines[0]["Level"]);
            // The repository is shut down before the file is read so that everything logged has
            // been written out and the file is closed.
            log4net.LogManager.GetRepository().Shutdown();
            var text = File.ReadAllText(Path.Combine(folder, "EvtaTro_Log.log"));
            Assert.Contains("INFO  - entry 1", text);
            Assert.DoesNotContain("not at Info level", text);
        }

        /// <summary>
        /// A second Logger with the same name and folder takes over the file of the first.
        /// </summary>
        [Fact]
        public void Logger_ASecondLoggerWritesTheSameFile()
        {
            // Both loggers share a name and a folder; the test only requires that the second one's
            // entry reaches the file.
            new Logger("EvtaTro", folder).Info("from the first");
            new Logger("EvtaTro", folder).Info("from the second");

            log4net.LogManager.GetRepository().Shutdown();
            Assert.Contains("INFO  - from the second", File.ReadAllText(Path.Combine(folder, "EvtaTro_Log.log")));
        }

        [Fact]
        public void Logger_DeleteLogFilesRemovesOnlyOldRolledFiles()
        {
            var logger = new Logger("EvtaTro", folder, logRetentionDays: 7);
            // With 7 days of retention, only the 30-day-old rolled file for this logger's name is
            // deleted. The 2-day-old one, and the 30-day-old file with another prefix, are kept.
            var oldRolled = MakeFile("EvtaTro_Log20200101.log.log", 30);
            var recentRolled = MakeFile("EvtaTro_Log20200102.log.log", 2);
            var oldOther = MakeFile("Other_Log20200101.log.log", 30);

            logger.DeleteLogFiles();

            Assert.False(File.Exists(oldRolled));
            Assert.True(File.Exists(recentRolled));
            Assert.True(File.Exists(oldOther));
        }

        [Fact]
        public void Log_WritesTheDaysFileAndGivesItsLastTenLinesInOrder()
        {
            var log = new Log(folder);

            for (var i = 1; i <= 12; i++)
            {
                log.LogInformation("line " + i, LogEventIDs.ServiceInfo, Log.GeneralCategory);
            }

            // The lines are separated by CRLF, and each one is compared from " - " onward so that
            // its leading timestamp is skipped.
            var lines = Log.LastLines.Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.Equal(Enumerable.Range(3, 10).Select(i => " - line " + i), lines.Select(l => l.Substring(l.IndexOf(" - ", StringComparison.Ordinal))));
            Assert.True(File.Exists(Path.Combine(folder, "ICD_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".log")));
        }

        /// <summary>
        /// A reader that keeps the day's file open, such as a log viewer, does not hold up logging.
        /// </summary>
        [Fact]
        public void Log_WritesWhileAReaderKeepsTheDaysFileOpen()
        {
            var log = new Log(folder);
            log.LogInformation("before", LogEventIDs.ServiceInfo, Log.GeneralCategory);
            var path = Path.Combine(folder, "ICD_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".log");

            // The file is held open for reading with FileShare.ReadWrite. The write runs in a task
            // with a 10-second wait, so a write that blocks fails the test instead of hanging it.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var write = Task.Run(() => log.LogInformation("while open", LogEventIDs.ServiceInfo, Log.GeneralCategory));
                Assert.True(write.Wait(TimeSpan.FromSeconds(10)));
            }
            Assert.Contains(" - while open", File.ReadAllText(path));
        }

        [Fact]
        public void Log_DeleteLogFilesRemovesFilesPastTheRetention()
        {
            // With 7 days of retention, the 8-day-old file is deleted and the 6-day-old file is
            // kept.
            var log = new Log(folder, 7);
            var old = MakeFile("ICD_Log_20200101.log", 8);
            var recent = MakeFile("ICD_Log_20200102.log", 6);

            log.DeleteLogFiles();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
        }

        /// <summary>
        /// Dates both times: Windows reads the creation time, Mono on Linux the earlier of the
        /// change and write times.
        /// </summary>
        private string MakeFile(string name, int daysOld)
        {
            // The file is written first, and then both its creation and last-write times are set
            // to midnight daysOld days before today.
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, "old");
            File.SetCreationTime(path, DateTime.Today.AddDays(-daysOld));
            File.SetLastWriteTime(path, DateTime.Today.AddDays(-daysOld));
            return path;
        }
    }
}
