// Stand-in for Enterprise Library 6 Logging (Microsoft.Practices.EnterpriseLibrary.Logging), which is not
// served here: only the members the logger (001) calls. Text logs are written to real files; the "Event"
// category goes to the Application event log.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public object Message { get; set; }
        public string Category { get; set; }
        public DateTime TimeStamp { get; set; } = DateTime.UtcNow;
    }

    public class LogWriter
    {
        /// <summary>
        /// Ignores the category and writes each message to the Application event log, unlike
        /// Enterprise Library, which passes the entry to the listeners configured for that
        /// category.
        /// </summary>
        public void Write(object message, string category)
        {
            using (var eventLog = new EventLog("Application"))
            {
                eventLog.Source = "Application";
                eventLog.WriteEntry(Convert.ToString(message), EventLogEntryType.Information);
            }
        }
    }

    public class LogWriterFactory
    {
        public LogWriter Create() => new LogWriter();
    }

    public static class Logger
    {
        public static LogWriter Writer { get; private set; }

        public static void SetLogWriter(LogWriter logWriter, bool throwIfSet = true)
        {
            if (throwIfSet && Writer != null) throw new InvalidOperationException("The log writer is already set.");
            Writer = logWriter;
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }

    public class TextFormatter : ILogFormatter
    {
        private readonly string template;

        public TextFormatter(string template) { this.template = template; }

        public string Format(LogEntry log)
        {
            string text = Regex.Replace(template, @"\{timestamp(?:\((?:local:)?([^)]*)\))?\}",
                m => log.TimeStamp.ToString(m.Groups[1].Success ? m.Groups[1].Value : "G", CultureInfo.InvariantCulture));
            return text.Replace("{message}", Convert.ToString(log.Message)).Replace("{category}", log.Category)
                .Replace("{machine}", Environment.MachineName).Replace("{newline}", Environment.NewLine).Replace("{tab}", "\t");
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    public enum RollFileExistsBehavior { Overwrite, Increment }

    public enum RollInterval { None, Minute, Hour, Day, Week, Month, Year, Midnight }

    /// <summary>Appends to a file; before opening it rolls the file aside when it has passed its size or interval.</summary>
    public class RollingFlatFileTraceListener : TextWriterTraceListener
    {
        /// <summary>
        /// Header, footer and formatter are ignored, and the file is rolled only here, when it is
        /// opened, by size or at Midnight. Enterprise Library instead wraps each entry in header
        /// and footer and also rolls while it writes.
        /// </summary>
        public RollingFlatFileTraceListener(string fileName, string header, string footer, ILogFormatter formatter,
            int rollSizeKB, string timeStampPattern, RollFileExistsBehavior rollFileExistsBehavior, RollInterval rollInterval)
            : base(Open(fileName, rollSizeKB, timeStampPattern, rollFileExistsBehavior, rollInterval))
        {
        }

        private static StreamWriter Open(string fileName, int rollSizeKB, string timeStampPattern, RollFileExistsBehavior behavior, RollInterval interval)
        {
            string fullName = Path.GetFullPath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(fullName));
            var file = new FileInfo(fullName);
            if (file.Exists && ((rollSizeKB > 0 && file.Length >= rollSizeKB * 1024L)
                || (interval == RollInterval.Midnight && file.LastWriteTime.Date < DateTime.Now.Date)))
            {
                string stem = Path.Combine(file.DirectoryName, Path.GetFileNameWithoutExtension(fullName) + "."
                    + DateTime.Now.ToString(string.IsNullOrEmpty(timeStampPattern) ? "yyyy-MM-dd" : timeStampPattern, CultureInfo.InvariantCulture));
                string target = stem + file.Extension;
                for (int i = 1; File.Exists(target); i++)
                {
                    if (behavior == RollFileExistsBehavior.Overwrite) { File.Delete(target); break; }
                    target = stem + "." + i + file.Extension;
                }
                file.MoveTo(target);
            }
            return new StreamWriter(fullName, true) { AutoFlush = true };
        }
    }
}
