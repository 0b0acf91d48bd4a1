namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Supervisor approval (four-eye check) of errors that may be overridden
    /// </summary>
    public interface IFourEyeCheckManager
    {
    }

    /// <summary>
    /// Implements IFourEyeCheckManager, which declares no members to provide.
    /// </summary>
    public class FourEyeCheckManager : IFourEyeCheckManager
    {
    }
}
