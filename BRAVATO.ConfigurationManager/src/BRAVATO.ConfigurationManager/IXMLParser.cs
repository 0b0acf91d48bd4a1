/*
 * Extends the Ralvibex IXMLParser with two client-id lookups: the XML file path and a
 * ClientConfigInfo.
 */
using BRAVATO.ConfigurationManager.Entities;

namespace BRAVATO.ConfigurationManager
{
   public interface IXMLParser:Ralvibex.OutboundEmailValidation.BL.Modules.IXMLParser
    {
        /// <summary>
        /// gets XML file path
        /// </summary>
        string GetXMLFilePath(int ClientID);

        ClientConfigInfo GetToolVersion(int ClientID);
    }
}
