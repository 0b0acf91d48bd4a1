/*
 * Holds one email platform's name, URL, audit-log URL, default value and whether it is enabled.
 */
namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    public class EmailPlatform
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public string AuditLogUrl { get; set; }

        public bool Enabled { get; set; }

        public string Default { get; set; }
    }
}
