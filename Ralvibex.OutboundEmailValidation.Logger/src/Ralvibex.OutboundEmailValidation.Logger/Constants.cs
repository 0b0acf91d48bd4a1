/*
 * Log type codes for Logger.WriteLog; it also accepts 4 and 5.
 */
namespace Ralvibex.OutboundEmailValidation.Logger
{
    public class Constants
    {
        public enum LogTypes
        {
            Text = 1,
            Service = 3,
            Event = 2
        }
    }
}
