/*
 * Summary of one email's log: client id, email GUID, send status, and dialog start, end and
 * user-action start times.
 */
using System;
using System.Web;

namespace BRAVATO.API.Models
{
    public class LogSummary
    {
        public int clientID { get; set; }
        public Guid EmailGUID { get; set; }
        public bool EmailSendStatus { get; set; }
        public DateTime DialogStartTime { get; set; }
        public DateTime DialogEndTime { get; set; }
        public DateTime UserActionStartTime { get; set; }
        
    }
}
