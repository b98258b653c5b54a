/*
 * Appends timestamped lines to one log file per day in a given folder and deletes files older than
 * a retention period. Every instance writes through WriteToLogFile. That method stores the day's
 * path in a static field and writes under a static lock, so writes from all instances in a process
 * are serialized. LastLines reads whichever file the most recent write used, and DeleteLogFiles
 * writes its own progress lines before and after purging. CheckIfFileInUSe and GetCombinedPath are
 * static helpers usable without an instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace ZENLELIX.Common
{
    /// <summary>
    /// Values count up from 1000, so ServiceStart is 1001 and ServiceException is 1004.
    /// </summary>
    public enum LogEventIDs
    {
        ConfigurationError = 1000,
        ServiceStart,
        ServiceEnd,
        ServiceInfo,
        ServiceException
    }

    public class Log
    {
        private readonly string _logFolder;
        private readonly int _logRetentionDays;
        /// <summary>
        /// Shared by all instances, so the last instance to write sets the path that LastLines
        /// reads.
        /// </summary>
        private static string _logFilePath = "";

        public const string GeneralCategory = "General";
        public const string DataAccessCategory = "Data Access";
        public const string RawCommunicationsCategory = "Raw Communications";
        public const string UrgentCategory = "Urgent";

        public delegate void OutputebXmlDelegate(string result, string ebXmlFilename);

        public static OutputebXmlDelegate OutputebXmlFile = null;

        private static readonly bool IsRunning = false;
        private static readonly object TryLock = new object();

        /// <summary>
        /// CreateDirectory also creates any missing parent folders.
        /// </summary>
        public Log(string logFolder, int logRetentionDays = 7)
        {
            _logFolder = logFolder;
            if (!Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }
            _logRetentionDays = logRetentionDays;
        }
        public string WriteToLogFile(string msg)
        {
            // The path is rebuilt on every call, so the first write after midnight goes to the new
            // day's file.
            _logFilePath = GetCombinedPath(_logFolder, "ICD_Log_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            // The lock serializes writers only within this process. Other processes are covered
            // only by the in-use check below.
            lock (TryLock)
            {
                if (!IsRunning)
                {
                    try
                    {
                        // Waits one second, holding the lock, if another handle blocks an
                        // exclusive open, then attempts the append regardless.
                        if (CheckIfFileInUSe(new FileInfo(_logFilePath)))
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                        }

                        // AppendText creates the file if it is missing. The timestamp uses
                        // DateTime's default string form, which follows the current culture.
                        using (StreamWriter sw = File.AppendText(_logFilePath))
                        {
                            sw.Write(DateTime.Now + " - " + msg + "\r\n");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is appended to the same file and then rethrown. If this
                        // append also fails, its exception propagates instead of the original one.
                        using (StreamWriter sw = File.AppendText(_logFilePath))
                        {
                            sw.Write(DateTime.Now + " - Possible error in ICD.ini file. " + ex + "\r\n");
                        }

                        throw;
                    }
                }
            }
            // Returned whenever no exception escapes.
            return "success";
        }

        /// <summary>
        /// All four level methods write only the message. The event ID and category do not appear
        /// in the line.
        /// </summary>
        public void LogInformation(string loginfo, LogEventIDs eventid, string category)
        {
            WriteToLogFile(loginfo);
        }

        public void LogWarning(string loginfo, LogEventIDs eventid, string category)
        {
            WriteToLogFile(loginfo);
        }

        public void LogError(string loginfo, LogEventIDs eventid, string category)
        {
            WriteToLogFile(loginfo);
        }

        public void LogVersion(string loginfo, LogEventIDs eventid, string category)
        {
            WriteToLogFile(loginfo);
        }

        public static string LastLines
        {
            get
            {
                var final = "";
                // Reverse buffers the whole file and yields the last ten lines newest-first. The
                // loop below walks the array backwards to restore file order. A missing file
                // throws.
                var alllines = File.ReadLines(_logFilePath).Reverse().Take(10).ToArray();
                for (var i = alllines.Length - 1; i >= 0; i--)
                {
                    // Leading blank lines are dropped. For lines "", "a", "b", the first empty
                    // string is replaced by "a", giving "a\r\nb".
                    if (string.IsNullOrWhiteSpace(final))
                        final = alllines[i];
                    else
                        final += "\r\n" + alllines[i];
                }
                return final;
            }
        }

        public void DeleteLogFiles()
        {
            WriteToLogFile("Purging log files.");
            // Every top-level file ending in .log is considered, whatever its name.
            var logFiles = Directory.EnumerateFiles(_logFolder, "*.log", SearchOption.TopDirectoryOnly);
            var count = 0;
            foreach (var logFile in logFiles)
            {
                var fi = new FileInfo(logFile);
                // Age is taken from creation time, not from the date in the name. With 7 retention
                // days, a file created seven days ago is deleted and one created six days ago is
                // kept.
                if (fi.CreationTime.Date <= DateTime.Now.Date.AddDays(-_logRetentionDays))
                {
                    fi.Delete();
                    count++;
                }
            }
            WriteToLogFile("Total of " + count + " log file(s) deleted.");
        }

        /// <summary>
        /// An open with FileShare.None fails with IOException while any other handle is open, which
        /// yields true. A missing file yields false.
        /// </summary>
        public static bool CheckIfFileInUSe(FileInfo file)
        {
            if (!file.Exists)
            {
                return false;
            }

            try
            {
                using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }

            //file is not locked
            return false;
        }

        public static string GetCombinedPath(string path1, string path2)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return Path.Combine(path1, path2);
            }
            else
            {
                // Off Windows, every backslash becomes a forward slash, including any inside the
                // given names.
                return Path.Combine(path1, path2).Replace(@"\", "/");
            }

        }

    }
}
