/*
 * Declares the catalog operations: loading the catalog and client configuration as XDocument
 * values, matching recipients against catalog entries by a key identifier, and reading blacklist
 * domains and bypassed domains and emails for a selected client. The XDocument returned by a load
 * call can be passed into the matching and lookup methods, which take the catalog data as a
 * parameter.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Enthält Methoden für Catalog
    /// </summary>
    public interface ICatalogFileReaderClient
    {
        XDocument LoadCatalogFile();

        XDocument LoadClientConfigFile();

        /// <summary>
        /// Returns the recipients from recipientList that are found in the given catalog document,
        /// using keyIdentifier for the match.
        /// </summary>
        List<string> RecipientsFoundInCatalog(XDocument CatalogFileData, List<string> recipientList, string keyIdentifier);

        List<string> GetCatalogValueForAttachement(XDocument xmlDoc, string keyIdentifier);

        IEnumerable<XElement> GetBlacklistDomainConfigValues(string selectedClient);

        bool AdvanceSearchErrorCheck(List<string> allRecipient, string selectedClientNode, string keyIdentifier, XDocument catalogFileData, List<string> WhitelistsDomains);

        List<string> GetBlacklistDomains(string selectedClient);
        /// <summary>
        /// This overload takes the whole recipient list, while the overload below checks a single
        /// recipient and also takes the blacklist condition flag.
        /// </summary>
        bool IsRecipientBlackListedDomain(List<string> blacklistDomains, List<string> recepientList);

        bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition, string recepient);

        bool IsRecipientFoundInCatalog(List<string> recipientList, string keyIdentifier, XDocument catalogFileData);

        List<XElement> GetCatalogLookUpValues(string email, string domain, string keyIdentifier, XDocument catalogFileData);

        /// <summary>
        /// Builds a string-to-string map from one catalog XElement, such as an element returned by
        /// GetCatalogLookUpValues.
        /// </summary>
        Dictionary<string, string> GetCatalogLookUpValue(XElement CatalogNodes);
        List<string> GetASByPassedDomains(string selectedClient);

        string GetCatalogXMLFilePath(string filePath);


        /// <summary>
        /// Get By Pass Emails based on the client
        /// </summary>
        List<string> GetASByPassedEmails(string selectedClient);

        /// <summary>
        /// this method is to check the recipient error
        /// </summary>
        bool BlackListedRecipientErrorCheck(List<string> blacklistDomains,bool blacklistCondition, List<string> recipientList, bool IsBlacklistError);
    }
}
