/*
 * Wraps a log4net logger whose root gets two outputs: a date-rolling file in the given folder and
 * an in-memory buffer of recent entries. The constructor stores the settings and then calls Setup,
 * which replaces any earlier appenders of the same names. LastLines reads the memory buffer back
 * as JSON. DeleteLogFiles prunes old rolled files by creation date. The logging methods forward to
 * log4net, and most of them attach the exception only when debug logging is on.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;

namespace ZENLELIX.Common.Logging
{
    public class Logger
    {
        /// <summary>
        /// Every instance writes through the root appenders that Setup installs on the shared
        /// repository.
        /// </summary>
        private readonly ILog logger = null;
        private readonly int LogRetentionDays = 7;
        private readonly string LogFolder = null;
        private readonly int LogEntryLimitForITS = 10;
        /// <summary>
        /// Assigned only in Setup, so LastLines depends on the constructor having finished.
        /// </summary>
        private MemoryAppenderWithEvents MemoryAppender;

        public Logger(string loggerName,string logFolder,int logRetentionDays = 7,bool enableDebug = false,int logEntryLimitForITS = 10)
        {           
            LogRetentionDays = logRetentionDays;
            LogFolder = logFolder;            
            LogEntryLimitForITS = logEntryLimitForITS;
            logger = LogManager.GetLogger(loggerName);
            Setup(loggerName,logFolder,enableDebug);
        }

        private void Setup(string loggerName,string logFolder,bool debugLogEnabled)
        {
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();

            // Removing appenders by name first stops a second Logger from stacking duplicate file
            // and memory outputs on the shared root.
            hierarchy.Root.RemoveAppender("RollingFileAppender")?.Close();
            hierarchy.Root.RemoveAppender("MemoryAppender")?.Close();
              
            PatternLayout patternLayout = new PatternLayout();
            // hh with tt prints a 12-hour clock with an AM/PM marker.
            patternLayout.ConversionPattern = "%date{yyyy-MM-dd hh:mm:ss tt} - %-5level - %message%newline";
            patternLayout.ActivateOptions();

            RollingFileAppender roller = new RollingFileAppender();
            roller.Name = "RollingFileAppender";
            roller.File = Path.Combine(logFolder, loggerName + "_Log.log");
            roller.AppendToFile = true;
            roller.DatePattern = "yyyyMMdd'.log'";
            // An exclusive lock keeps the file open for this process between writes.
            roller.LockingModel = new FileAppender.ExclusiveLock();            
            roller.RollingStyle = log4net.Appender.RollingFileAppender.RollingMode.Date;
            roller.Layout = patternLayout;
            // Date rolling puts the yyyyMMdd stamp into the rolled file name while keeping the
            // .log extension.
            roller.PreserveLogFileNameExtension = true;
            roller.ActivateOptions();
            hierarchy.Root.AddAppender(roller);

            // Buffer capacity comes from the constructor's logEntryLimitForITS, default 10.
            MemoryAppender = new MemoryAppenderWithEvents(LogEntryLimitForITS);
            MemoryAppender.Name = "MemoryAppender";
            MemoryAppender.Layout = patternLayout;
            MemoryAppender.ActivateOptions();
            hierarchy.Root.AddAppender(MemoryAppender);

            // Info and above are recorded unless enableDebug was passed.
            hierarchy.Root.Level = debugLogEnabled ? Level.Debug : Level.Info;
            hierarchy.Configured = true;
        }

        public string LastLines
        {
            get
            {
                return MemoryAppender.GetLastLogEntries();
            }
        }

        public void DeleteLogFiles()
        { 
            logger.Info("Purging log files.");

            // Matches only top-level files with ".log." in the name that begin with one of the two
            // fixed prefixes.
            var filePaths = Directory.EnumerateFiles(LogFolder, "*.log.*", SearchOption.TopDirectoryOnly)
                        .Where(filename => Path.GetFileName(filename).StartsWith("ICD_Log") || Path.GetFileName(filename).StartsWith("EvtaTro_Log"));

            var deleteCount = 0;
            foreach (var file in filePaths)
            {
                var fileinfo = new FileInfo(file);
                // With 7 retention days, a file created exactly 7 days ago is deleted and one from
                // 6 days ago is kept; the time of day is ignored.
                if (fileinfo.CreationTime.Date <= DateTime.Today.AddDays(-LogRetentionDays))
                {
                    fileinfo.Delete();
                    deleteCount += 1;
                }
            }
            logger.Info($"Total of {deleteCount} log file(s) deleted.");
        }

        #region logging methods

        public void Debug(object msg)
        {
            logger.Debug(msg);
        }

        /// <summary>
        /// The exception is passed on only when debug is enabled; otherwise just the message is
        /// logged.
        /// </summary>
        public void Debug(object msg, Exception ex)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug(msg, ex);
            }
            else
            {
                logger.Debug(msg);
            }
        }

        public void Info(object msg)
        {
            logger.Info(msg);
        }

        /// <summary>
        /// Like Debug(msg, ex), the exception is attached only under debug level, even though this
        /// writes at Info.
        /// </summary>
        public void Info(object msg, Exception ex)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Info(msg, ex);
            }
            else
            {
                logger.Info(msg);
            }
        }

        public void Warn(object msg)
        {
            logger.Warn(msg);
        }

        public void Warn(object msg, Exception ex)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Warn(msg, ex);
            }
            else
            {
                logger.Warn(msg);
            }
        }

        public void Error(object msg)
        {
            logger.Error(msg);
        }

        public void Error(object msg, Exception ex)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Error(msg, ex);
            }
            else
            {
                logger.Error(msg);
            }
        }

        /// <summary>
        /// Uses the exception's own message as the text, so ex must not be null.
        /// </summary>
        public void Error(Exception ex)
        {
            logger.Error(ex.Message, ex);
        }

        public void Fatal(object msg)
        {
            logger.Fatal(msg);
        }

        /// <summary>
        /// Unlike Debug, Info, Warn and Error, Fatal always attaches the exception.
        /// </summary>
        public void Fatal(object msg, Exception ex)
        {            
            logger.Fatal(msg, ex);
        }

        public void Fatal(Exception ex)
        {
            logger.Fatal(ex.Message, ex);
        }

        #endregion logging methods
    }


    /// <summary>
    /// Shape of one buffered entry when it is serialized to JSON.
    /// </summary>
    internal class LoggingObject
    {
        public DateTime TimeStamp { get; set; }
        public string Level { get; set; }
        public object Message { get; set; }
    }

    /// <summary>
    /// Adds no events; it keeps its own bounded queue of entries and does not rely on the base
    /// class's event list.
    /// </summary>
    internal class MemoryAppenderWithEvents : MemoryAppender
    {
        private readonly int Limit;
        
        /// <summary>
        /// Thread-safe queue, since log4net may append from several threads while LastLines reads.
        /// </summary>
        private ConcurrentQueue<LoggingObject> LastLogEntries = new ConcurrentQueue<LoggingObject>();

        public MemoryAppenderWithEvents(int limit)
        {
            Limit = limit;
        }
        internal string GetLastLogEntries()
        { 
            // Reversed so the newest entry comes first, serialized as indented JSON.
            return JsonConvert.SerializeObject(LastLogEntries.Reverse(), Newtonsoft.Json.Formatting.Indented);
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            // Stores the raw message object, so Json.NET serializes any non-string message by its
            // public properties.
            var log = new LoggingObject() { TimeStamp = loggingEvent.TimeStamp, Level = loggingEvent.Level.Name, Message = loggingEvent.MessageObject };
            LastLogEntries.Enqueue(log);
            // Trims the oldest entries: with Limit 10, the 11th append drops the first. A Limit of
            // 0 or less leaves the queue empty.
            while (LastLogEntries.Count > Limit)
            {
                LastLogEntries.TryDequeue(out _);
            }
        }
    }
}
