/*
 * Declares a public class named AuditLogger that has no members.
 */
using Ralvibex.OutboundEmailValidation.BL.Entities;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class AuditLogger
    {
    }
}
