/*
 * Tests the file and event logger, whose WriteLog takes a message, a numeric log type and the
 * agent's address; each type is expected in its own place. Settings are changed through
 * TestSettings before the Logger is built. Tests that switch a flag restore it in finally, so
 * later tests see the default. AssertLogged checks that the file exists and starts with a
 * timestamp followed by the message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// UTC day stamp used in every expected file name.
        /// </summary>
        private static string Today => DateTime.UtcNow.ToString("yyyyMMdd");

        private static void AssertLogged(string file, string message)
        {
            Assert.True(File.Exists(file), file);
            // The anchored pattern expects "yyyy-MM-dd HH:mm:ss " and the message at the very
            // start of the file, so each test writes to a fresh folder or to an agent-named file.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d " + message, File.ReadAllText(file));
        }

        [Fact]
        public void WritesEachTextLogTypeIntoTheFileItsSettingsName()
        {
            string folder = TestSettings.NewFolder();
            // A GUID in the agent's local part gives it its own files; the catalog type takes no
            // agent and is named from LogFilePath plus the date.
            string agent = "agent" + Guid.NewGuid().ToString("N");
            TestSettings.Set("logFile", folder);
            TestSettings.Set("LogFilePath", Path.Combine(folder, "catalog"));
            var logger = new Logger();

            // Type 1 is expected under local application data, 3 under
            // ProgramData\OEVT_AgentService, 4 under logFile\Logs\EmailProcessedFiles, and 5 in
            // LogFilePath_<date>.log.
            logger.WriteLog("text line", 1, agent + "@example.com");
            logger.WriteLog("service line", 3, agent + "@example.com");
            logger.WriteLog("web line", 4, agent + "@example.com");
            logger.WriteLog("catalog line", 5, "");

            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            AssertLogged(Path.Combine(local, "OutboundEmailValidation", "Logs", "EVT_" + agent + "_" + Today + ".log"), "text line");
            AssertLogged(Path.Combine("/", "ProgramData", "OEVT_AgentService", "EVT_" + agent + "_" + Today + ".log"), "service line");
            AssertLogged(Path.Combine(folder, "Logs", "EmailProcessedFiles", "EVT_" + agent + "_" + Today + ".log"), "web line");
            AssertLogged(Path.Combine(folder, "catalog_" + Today + ".log"), "catalog line");
        }

        [Fact]
        public void WebPluginTextLogGoesToItsOwnFolder()
        {
            string folder = TestSettings.NewFolder();
            TestSettings.Set("IsWeb", "Y");
            TestSettings.Set("WebPluginLogPath", folder);
            try
            {
                new Logger().WriteLog("plugin line", 1, "agent@example.com");
            }
            finally
            {
                TestSettings.Set("IsWeb", null);
            }

            // Only the local part of the address, agent, appears in the file name.
            AssertLogged(Path.Combine(folder, "EVT_agent_" + Today + ".log"), "plugin line");
        }

        [Fact]
        public void SharedFileLocationTakesThePathFromTheSharedPathSettings()
        {
            string share = TestSettings.NewFolder();
            TestSettings.Set("IsSharedFilelocation", "true");
            TestSettings.Set("TypeOfPath", "1");
            TestSettings.Set("ShareNetworkPath", share);
            TestSettings.Set("ClientNTBaseFolder", "EVT");
            TestSettings.Set("UserProfilePreFix", "u.");
            TestSettings.Set("UserProfilePostFix", "");
            try
            {
                new Logger().WriteLog("shared line", 1, "agent@example.com");
            }
            finally
            {
                TestSettings.Set("IsSharedFilelocation", "false");
            }

            string user = WindowsIdentity.GetCurrent().Name.Split('\\').Last();
            AssertLogged(Path.Combine(share, "EVT", "u." + user, "OutboundEmailValidation", "Logs", "EVT_agent_" + Today + ".log"), "shared line");
        }

        [Fact]
        public void EventTypeWritesToTheApplicationEventLog()
        {
            string message = "event line " + Guid.NewGuid();

            // Type 2 is expected in the Application event log instead of a file.
            new Logger().WriteLog(message, 2, "agent@example.com");

            using (var log = new EventLog("Application"))
            {
                Assert.Contains(log.Entries.Cast<EventLogEntry>(), e => e.Message.Contains(message));
            }
        }

        [Fact]
        public void LogsWithoutTheAdvanceSearchLoggingSetting()
        {
            string folder = TestSettings.NewFolder();
            TestSettings.Set("LogFilePath", Path.Combine(folder, "catalog"));
            // A missing IsAdvanceSearchLoggingEnabled must not stop the catalog log from being
            // written.
            TestSettings.Set("IsAdvanceSearchLoggingEnabled", null);
            try
            {
                new Logger().WriteLog("catalog line", 5, "");
            }
            finally
            {
                TestSettings.Set("IsAdvanceSearchLoggingEnabled", "false");
            }

            AssertLogged(Path.Combine(folder, "catalog_" + Today + ".log"), "catalog line");
        }
    }
}
