/*
 * Four search kinds, implicitly numbered 0 to 3, so IntelligentSearch is the default.
 */
namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    public enum SearchType
    {
        IntelligentSearch,
        AdvanceSearch,
        TargetSearch,
        UnExpectedSearch
    }
}
