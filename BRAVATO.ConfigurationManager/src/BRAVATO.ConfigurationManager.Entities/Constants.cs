/*
 * Enumerations for the configuration entities; ClientsEnum, EmailCategory and MailType start at 1,
 * so their default value 0 matches no named member.
 */
namespace BRAVATO.ConfigurationManager.Entities
{
    public enum EmailAction
    {
        Send = 0,
        Cancel = 1,
        FourEyeCheck = 2,
    }

    public enum ClientsEnum
    {
        TORVITEC = 1,
        Facebook = 2
    }

    public enum EmailCategory
    {
        WhiteList = 1,
        BlackList = 2
    }

    public enum SearchType
    {
        IntelligentSearch = 0,
        AdvanceSearch = 1,
        TargetSearch = 2,
        UnExpectedSearch = 3

    }
    public enum MailType
    {
        MailItem = 1,
        AppointmentItem = 2,
        MeetingItem = 3,
    }


}
