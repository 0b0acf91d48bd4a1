/*
 * Produces a configuration object from fixed constant domain lists and flags. Failures are written
 * to the error log through Logger and turn into a null result, which callers must handle.
 */
using BRAVATO.ConfigurationManager.Entities;
using System;
using System.Linq;

namespace BRAVATO.ConfigurationManager
{
    public class AppConfigurationManager : IAppConfigurationManager
    {
        private const string FromValue = "valmevex.com;";
        private const string Blacklistvalue = "yahoo.co.in;gmail.com;hotmail.com;";
        private const string Whitelistvalue = "valmevex.com";
        private const string AttachmentScanvalue = "Y";
        private const string GraphicAttachmentCheckvalue = "Y";
        private const string CheckMeetingsvalue = "N";
        private const char Splitter = ';';

        public ConfigurationObject BuildConfigurationObject(string clientName)
        {
            try
            {
                ConfigurationObject lconfigurationObject = new ConfigurationObject
                {
                    FromDomains = FromValue.Split(Splitter).ToList(),
                    BlacklistsDomains = Blacklistvalue.Split(Splitter).ToList(),
                    WhiteListDomains = Whitelistvalue.Split(Splitter).ToList(),
                    CheckAttachmentsScan = true,
                    CheckGraphicsAttachments = true,
                    CheckMeetings = false
                };
                // Splitting a list that ends in ';' leaves a trailing empty entry, e.g. "a;b;"
                // gives ["a","b",""]. Remove drops only the first empty string, which here is that
                // trailing one.
                lconfigurationObject.FromDomains.Remove(string.Empty);
                lconfigurationObject.BlacklistsDomains.Remove(string.Empty);
                lconfigurationObject.WhiteListDomains.Remove(string.Empty);

                return lconfigurationObject;
            }
            catch (Exception exception)
            {
                Logger.WriteToErrLog(exception, "BuildConfigurationObject");
                return null;
            }
        }
    }
}
