using System;

namespace BravaTo.Searcher.Helpers
{
    public static class Utility
    {
        /// <summary>
        /// Replaces an invalid hyperlink target of a document with a placeholder, so the document opens
        /// </summary>
        public static Uri FixUri(string brokenUri)
        {
            // The argument is never read, so every broken target maps to this one placeholder and
            // the original address is lost.
            return new Uri("http://broken-link/");
        }
    }
}
