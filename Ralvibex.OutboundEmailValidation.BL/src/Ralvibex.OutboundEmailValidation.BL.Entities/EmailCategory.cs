/*
 * Two categories, explicitly 1 and 2, so the default value 0 names neither.
 */
namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    public enum EmailCategory
    {
        WhiteList = 1,
        BlackList = 2
    }
}
