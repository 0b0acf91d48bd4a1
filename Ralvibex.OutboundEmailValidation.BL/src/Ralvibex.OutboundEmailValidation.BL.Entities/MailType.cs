/*
 * Three mail kinds numbered from 1, so the zero default matches none.
 */
namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    public enum MailType
    {
        MailItem = 1,
        AppointmentItem = 2,
        MeetingItem = 3
    }
}
