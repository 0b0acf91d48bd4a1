/*
 * Lets any object call Common.CopyProperties as an extension method, with the calling object as
 * the source.
 */
using BRAVATO.ConfigurationManager.Entities;
using System.Collections.Generic;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// Common.CopyProperties called on the source object
    /// </summary>
    public static class CopyPropertiesExtension
    {
        public static void CopyProperties(this object source, object destination, IList<string> propertiesToOmit)
        {
            // All three arguments are forwarded unchanged.
            Common.CopyProperties(source, destination, propertiesToOmit);
        }
    }
}
