/*
 * Writes one formatted message per call to a text log file, using an Enterprise Library rolling
 * flat-file listener that is built, written to and closed each time, with no header or footer. The
 * four methods differ in the folder they use and in whether the agent's mail name is part of the
 * file name; all read the text format, extension and date pattern from app settings, and a missing
 * format or extension key throws.
 */
using System;

using BravaTo.Logger;

using Ralvibex.OutboundEmailValidation.Logger.Interfaces;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;

using System.Configuration;
using System.IO;
using System.Linq;

namespace Ralvibex.OutboundEmailValidation.Logger.Implementations
{
    public class TextLogger : ITextLogger
    {
        /// <summary>
        /// Static, so it serializes WriteLog across all TextLogger instances in the process; the
        /// other write methods take no lock.
        /// </summary>
        private static object locker = new object();

        public string UserMappedNTPath { get; set; }

        public bool IsSharedFilelocation { get; set; }


        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="AgentMail">The AgentMail.</param>

        public void WriteLog(string message, string AgentMail)
        {
            string logFilePath = string.Empty;
            // Only the key's presence is tested; any value, even false, selects the web plugin
            // folder.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("IsWeb"))
            { logFilePath = System.IO.Path.Combine(ConfigurationManager.AppSettings["WebPluginLogPath"], "EVT_"); }
            else
            {
                if (IsSharedFilelocation)
                {
                    string profilepath = UserMappedNTPath;
                    // With no resolved folder, logFilePath stays empty and the file name starts at
                    // the agent part, so the file is placed relative to the process's current
                    // directory.
                    if (!string.IsNullOrEmpty(profilepath))
                    {
                        // EVT_ is the start of the file name, not a folder; the agent name and
                        // date are appended to it below.
                        logFilePath = System.IO.Path.Combine(profilepath, "OutboundEmailValidation\\Logs\\EVT_");

                    }
                }
                else
                {
                    logFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation\\Logs\\EVT_");
                }
            }
            lock (locker)
            {
                var textFormat = ConfigurationManager.AppSettings["logFormat"].ToString(); // Text Format
                var logFileExtension = ConfigurationManager.AppSettings["logExtension"].ToString();
                var dateTimeFormat = ConfigurationManager.AppSettings["logFileDateTimeFormat"];
                var logFormat = new TextFormatter(textFormat);
                var logEntry = new LogEntry { Message = message };
                var dayrollingTraceListener = new RollingFlatFileTraceListener(logFilePath + AgentMail.Split('@')[0] + "_" + DateTime.UtcNow.ToString(dateTimeFormat) + logFileExtension, string.Empty, string.Empty, null, 24000, dateTimeFormat, RollFileExistsBehavior.Increment, RollInterval.Midnight);

                var formattedMessage = logFormat.Format(logEntry);

                using (dayrollingTraceListener)
                {
                    dayrollingTraceListener.Write(formattedMessage);
                    // Close releases the file at once so the next call can open it again.
                    dayrollingTraceListener.Close();
                }
            }
        }

        public void WriteEvtServicesLog(string message, string AgentMail)
        {
            // Takes only the drive of the common application data folder, so with a root of C:\
            // the prefix becomes C:\ProgramData\OEVT_AgentService\EVT_ whatever that folder's own
            // path is.
            var rootpath = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            var textFormat = ConfigurationManager.AppSettings["logFormat"].ToString(); // Text Format
            var logFilePath = System.IO.Path.Combine(rootpath, @"ProgramData\OEVT_AgentService\EVT_");
            var logFileExtension = ConfigurationManager.AppSettings["logExtension"].ToString();
            var dateTimeFormat = ConfigurationManager.AppSettings["logFileDateTimeFormat"];

            var logFormat = new TextFormatter(textFormat);
            var logEntry = new LogEntry { Message = message };
            var dayrollingTraceListener = new RollingFlatFileTraceListener(logFilePath + AgentMail.Split('@')[0] + "_" + DateTime.UtcNow.ToString(dateTimeFormat) + logFileExtension, string.Empty, string.Empty, null, 24000, dateTimeFormat, RollFileExistsBehavior.Increment, RollInterval.Midnight);

            var formattedMessage = logFormat.Format(logEntry);

            dayrollingTraceListener.Write(formattedMessage);
            dayrollingTraceListener.Close();
        }


        public void WriteLogForWeb(string message, string AgentMail)
        {
            var textFormat = ConfigurationManager.AppSettings["logFormat"].ToString(); // Text Format
            // The logFile setting is a base folder here; Logs\EmailProcessedFiles\EVT_ is added,
            // with EVT_ again the file-name prefix.
            var logFilePath = System.IO.Path.Combine(
                ConfigurationManager.AppSettings["logFile"].ToString(),
                "Logs\\EmailProcessedFiles\\EVT_");
            var logFileExtension = ConfigurationManager.AppSettings["logExtension"].ToString();
            var dateTimeFormat = ConfigurationManager.AppSettings["logFileDateTimeFormat"];

            var logFormat = new TextFormatter(textFormat);
            var logEntry = new LogEntry { Message = message };
            var dayrollingTraceListener = new RollingFlatFileTraceListener(logFilePath + AgentMail.Split('@')[0] + "_" + DateTime.UtcNow.ToString(dateTimeFormat) + logFileExtension, string.Empty, string.Empty, null, 24000, dateTimeFormat, RollFileExistsBehavior.Increment, RollInterval.Midnight);

            var formattedMessage = logFormat.Format(logEntry);

            dayrollingTraceListener.Write(formattedMessage);
            dayrollingTraceListener.Close();
        }

        public void WriteLogForCatalogService(string message)
        {
            string textFormat = ConfigurationManager.AppSettings["LogFormat"].ToString();
            // LogFilePath is the complete file prefix and no agent part is added, so all catalog
            // messages of one UTC date share a file.
            string logFilePath = ConfigurationManager.AppSettings["LogFilePath"];
            string logFileExtension = ConfigurationManager.AppSettings["LogExtension"].ToString();
            string dateTimeFormat = ConfigurationManager.AppSettings["LogFileDateTimeFormat"];

            var logFormat = new TextFormatter(textFormat);
            var logEntry = new LogEntry { Message = message };
            var dayrollingTraceListener = new RollingFlatFileTraceListener(logFilePath + "_" + DateTime.UtcNow.ToString(dateTimeFormat) + logFileExtension, string.Empty, string.Empty, null, 24000, dateTimeFormat, RollFileExistsBehavior.Increment, RollInterval.Midnight);

            var formattedMessage = logFormat.Format(logEntry);

            dayrollingTraceListener.Write(formattedMessage);
            dayrollingTraceListener.Close();
        }
    }
}
