/*
 * Database record for one audited email check: client and agent, send and validation outcomes,
 * warning, error and attachment counts, a platform number and several timestamps. The constructor
 * sets every property, so a new record never carries null strings or default dates.
 */
using System;
using System.Web;

namespace BRAVATO.API.DB_Models
{
    public partial class AuditLog
    {
        public int ID { get; set; }
        public Guid EmailGUID { get; set; }
        public string ClientAccountName { get; set; }
        public string AgentEmail { get; set; }
        public bool EmailSendStatus { get; set; }
        public bool ValidationCheck { get; set; }

        public int TotalWarnings { get; set; }
        public int TotalErrors { get; set; }
        public int AttachmentCounts { get; set; }

        public DateTime DialogStartTime { get; set; }
        public DateTime DialogEndTime { get; set; }
        public DateTime UserActionsStart { get; set; }
        public int EmailPlatform { get; set; }
        public DateTime CreatedTime { get; set; }

        public AuditLog()
        {
            // Each new instance gets a fresh GUID, so a caller tying the record to an existing
            // email must overwrite it.
            EmailGUID = Guid.NewGuid();
            ID = 0;
            ClientAccountName = string.Empty;
            AgentEmail = string.Empty;
            EmailSendStatus = false;
            ValidationCheck = true;
            TotalWarnings = 0;
            TotalErrors = 0;
            AttachmentCounts = 0;
            // All four timestamps use local time rather than UTC and are read one after another,
            // so they can differ by a few ticks.
            DialogStartTime = DateTime.Now;
            DialogEndTime = DateTime.Now;
            UserActionsStart = DateTime.Now;
            EmailPlatform = 1;
            CreatedTime = DateTime.Now;
        }
    }
}
