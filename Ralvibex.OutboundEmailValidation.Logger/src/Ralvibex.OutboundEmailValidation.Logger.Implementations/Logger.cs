/*
 * Dispatches a message to the text or event handler by an integer type code. Before a Text write,
 * when IsSharedFilelocation is on in app settings, it builds a path helper, reads the shared-path
 * configuration and stores the resolved folder and flag on the text handler, so those values
 * persist on that handler for later Text writes. Both handlers are created once per Logger and
 * shared by all calls.
 */
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;

namespace Ralvibex.OutboundEmailValidation.Logger.Implementations
{
    public class Logger : ILogger, IDisposable
    {
        protected LogWriter logWriter;
        private ITextLogger textLogHandler;
        private IEventLogger eventLogHandler;
        private bool disposedValue;

        public Logger()
        {
            this.textLogHandler = new TextLogger();
            this.eventLogHandler = new EventLogger();
        }

        public LogWriter LogWriter
        {
            get { return logWriter; }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void WriteLog(string message, int type, String AgentMail)
        {


            var Handler = new BravaTo.Logger.AuditLogSharedPathHelper();
            // Only type Text triggers the lookup; the path helper logs its own messages with code
            // 5, so its logging does not come back through this branch.
            if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsSharedFilelocation"]) && (type == (int)Constants.LogTypes.Text))
            {
                var sharedlog = Handler.GetAuditLogSharedPathConfig();
                textLogHandler.IsSharedFilelocation = sharedlog.IsSharedFilelocation;
                textLogHandler.UserMappedNTPath = Handler.GetSharedNetworkPath(sharedlog.UserProfilePath, sharedlog.ShareNetworkPath, sharedlog.TypeOfPath, sharedlog.IsUsersRomingProfile, sharedlog.IsEnvironmentVariablePathSahred);

            }
            switch (type)
            {
                // Each write locks its handler instance, so threads sharing one Logger write
                // through it one at a time.
                case (int)Constants.LogTypes.Text:
                    lock (textLogHandler)
                    {
                        textLogHandler.WriteLog(message, AgentMail);
                    }
                    break;
                case (int)Constants.LogTypes.Event:
                    lock (eventLogHandler)
                    {
                        eventLogHandler.WriteLog(message);
                    }
                    break;
                case (int)Constants.LogTypes.Service:
                    lock (textLogHandler)
                    {
                        textLogHandler.WriteEvtServicesLog(message, AgentMail);
                    }
                    break;
                // Codes 4 and 5 have no LogTypes member: 4 writes the web log and 5 the
                // catalog-service log.
                case 4:
                    lock (eventLogHandler)
                    {
                        textLogHandler.WriteLogForWeb(message, AgentMail);
                    }
                    break;
                case 5:
                    lock (textLogHandler)
                    {
                        textLogHandler.WriteLogForCatalogService(message);
                    }
                    break;


                // Any other code, such as 0 or 6, falls back to the event log.
                default:
                    lock (eventLogHandler)
                    {
                        eventLogHandler.WriteLog(message);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs its body once; afterwards both handlers are null, so this instance must not log
        /// again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    textLogHandler = null;
                    eventLogHandler = null;
                }
                disposedValue = true;
            }
        }
    }
}
