/*
 * Writes Error-type entries to the Windows Application event log from either an exception or a
 * plain message, each prefixed with a fixed tag. Every method opens its own EventLog, sets the
 * source, writes one entry and disposes the log, so calls share no state and need no set order.
 * The async variants do the same work synchronously and return an already completed task.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BravaTo.EventLogger
{
    public class ErrorLogger
    {
        public void LogException(Exception ex)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EventLog eventlog = new EventLog("Application"))
            {
                // A null exception still yields an entry holding only the prefix, instead of
                // throwing on ex.Message.
                if (ex!= null) {
                    // WriteEntry needs a source set first; here it is the log's own name.
                    eventlog.Source = "Application";
                    eventlog.WriteEntry("MisdirectedEmail - " + ex.Message, eventType);
                }
                else{
                    eventlog.Source = "Application";
                    eventlog.WriteEntry("MisdirectedEmail - ", eventType);
                }


            }
        }

        /// <summary>
        /// No null check is needed here: concatenating a null message gives just the prefix.
        /// </summary>
        public void LogException(string message)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EventLog eventlog = new EventLog("Application"))
            {
                eventlog.Source = "Application";
                eventlog.WriteEntry("MisdirectedEmail - " + message, eventType);
            }
        }

        public async Task<bool> LogExceptionAsync(Exception ex)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EventLog eventlog = new EventLog("Application"))
            {

                if(ex!= null) { 
                eventlog.Source = "Application";
                eventlog.WriteEntry("MisdirectedEmail - " + ex.Message, eventType);
                }
                else
                {
                    eventlog.Source = "Application";
                    eventlog.WriteEntry("MisdirectedEmail - ", eventType);
                }
                // The entry is already written at this point, so the task completes at once with
                // true; a failed write throws rather than returning false.
                return await Task.FromResult(true);
                }
        }

        

        public async Task<bool> LogExceptionAsync(String message)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EventLog eventlog = new EventLog("Application"))
            {
                eventlog.Source = "Application";
                // Same write as the synchronous string overload; a null message again leaves only
                // the prefix.
                eventlog.WriteEntry("MisdirectedEmail - " + message, eventType);
                return await Task.FromResult(true);
            }

        }

    }
}
