using System;

namespace Ralvibex.OutboundEmailValidation.BL.Helpers
{
    /// <summary>
    /// Connections to the network shares the catalog and supervisor files are read from
    /// </summary>
    public static class NetworkDriveShare
    {
        /// <summary>
        /// Connects to the share; returns null on success, else the error
        /// </summary>
        public static string ConnectToShare(string uri, string username, string password)
        {
            throw new NotImplementedException();
        }

        public static void DisconnectFromShare(string uri, bool force)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The UNC path of a path on a mapped network drive
        /// </summary>
        public static string GetUNCpath(string originalpath)
        {
            return BravaTo.Logger.NetworkDriveShare.GetUNCpath(originalpath);
        }
    }
}
