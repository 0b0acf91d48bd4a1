namespace Ralvibex.OutboundEmailValidation.BL
{
    /// <summary>
    /// Log type numbers passed to ILogger.WriteLog. All marks the catalog-service log entries.
    /// </summary>
    public static class EVTEnum
    {
        /// <summary>
        /// Log types passed to ILogger.WriteLog
        /// </summary>
        public static class LogLevel
        {
            /// <summary>
            /// The catalog-service log
            /// </summary>
            public const int All = 5;
        }
    }
}
