using System;
using System.Diagnostics;
using System.Threading.Tasks;

using EL= System.Diagnostics.EventLog;

namespace BravaTo.EventLogger
{
    public class ErrorLogger
    {
        public void LogException(Exception ex)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EL eventlog = new EL("Application"))
            {
                if (ex!= null) {
                    eventlog.Source = "Application";
                    eventlog.WriteEntry("MisdirectedEmail - " + ex.Message, eventType);
                }
                else{
                    eventlog.Source = "Application";
                    eventlog.WriteEntry("MisdirectedEmail - ", eventType);
                }


            }
        }

        public void LogException(string ex)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EL eventlog = new EL("Application"))
            {
                eventlog.Source = "Application";
                eventlog.WriteEntry("MisdirectedEmail - " + ex, eventType);
            }
        }

        public async Task<bool> LogExceptionAsync(Exception ex)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EL eventlog = new EL("Application"))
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
                return await Task.FromResult(true);
                }
        }

        

        public async Task<bool> LogExceptionAsync(String ex)
        {
            EventLogEntryType eventType = EventLogEntryType.Error;
            using (EL eventlog = new EL("Application"))
            {
                eventlog.Source = "Application";
                eventlog.WriteEntry("MisdirectedEmail - " + ex, eventType);
                return await Task.FromResult(true);
            }

        }

    }
}
