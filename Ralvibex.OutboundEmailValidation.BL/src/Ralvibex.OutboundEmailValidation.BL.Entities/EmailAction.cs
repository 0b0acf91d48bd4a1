/*
 * Three email actions, numbered 0 to 2 by default.
 */
namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    public enum EmailAction
    {
        Send,
        Cancel,
        FourEyeCheck
    }
}
