/*
 * Builds a ConfigurationObject entirely from the constants below, so the result is the same for
 * every clientName. Each domain list comes from splitting a semicolon-separated string, and each
 * check flag comes from a "Y"/"N" constant.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class AppConfigurationManager : IAppConfigurationManager
    {
        #region Constants

        /// <summary>
        /// The trailing semicolon makes Split produce an empty last entry; the Remove call after
        /// each Split drops it.
        /// </summary>
        private const string FromValue = "valmevex.com;";
        private const string Blacklistvalue = "yahoo.co.in;gmail.com;hotmail.com;";
        private const string Whitelistvalue = "valmevex.com";
        private const string AttachmentScanvalue = "Y";
        private const string GraphicAttachmentCheckvalue = "Y";
        private const string CheckMeetingsvalue = "N";
        private const char Splitter = ';';

        #endregion

        #region Public Methods

        public ConfigurationObject BuildConfigurationObject(string clientName)
        {

            ConfigurationObject v_ConfigurationObject = new ConfigurationObject();
                v_ConfigurationObject.FromDomains = FromValue.Split(Splitter).ToList();
                // List.Remove deletes only the first empty entry, so "valmevex.com;" becomes
                // ["valmevex.com", ""] and then ["valmevex.com"]. Two adjacent separators would
                // leave one empty string in the list.
                v_ConfigurationObject.FromDomains.Remove(string.Empty);
                v_ConfigurationObject.BlacklistsDomains = Blacklistvalue.Split(Splitter).ToList();
                v_ConfigurationObject.BlacklistsDomains.Remove(string.Empty);
                v_ConfigurationObject.WhiteListDomains = Whitelistvalue.Split(Splitter).ToList();
                v_ConfigurationObject.WhiteListDomains.Remove(string.Empty);
                // A flag is true only for an exact, case-sensitive "Y", so "y" or "Yes" yields
                // false.
                v_ConfigurationObject.CheckAttachmentsScan = AttachmentScanvalue=="Y"?true:false;
                v_ConfigurationObject.CheckGraphicsAttachments = GraphicAttachmentCheckvalue=="Y"?true:false;
                v_ConfigurationObject.CheckMeetings = CheckMeetingsvalue=="Y"?true:false;

            return v_ConfigurationObject;
        }

        #endregion
    }
}
