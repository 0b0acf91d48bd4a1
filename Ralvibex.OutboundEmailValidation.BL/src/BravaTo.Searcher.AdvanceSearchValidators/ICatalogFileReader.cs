using System.Collections.Generic;
using System.Xml.Linq;
using Ralvibex.OutboundEmailValidation.BL.Modules;

namespace BravaTo.Searcher.AdvanceSearchValidators
{
    /// <summary>
    /// Interface for AdvanceSearch 
    /// </summary>
    public interface ICatalogFileReader
    {
        /// <summary>
        /// Both parameters are optional. C# copies default values into each call site at compile
        /// time, so changing the empty string or false here reaches callers only once they are
        /// rebuilt.
        /// </summary>
        XDocument LoadCatalogFile(string selectedClientNode = "", bool encryptedFile = false);

        XDocument LoadClientConfigFile();

        /// <summary>
        /// It checks whether the recepieants are validated through advance searcher
        /// </summary>
        /// <param name="CatalogFileData">It contains catalog data xml content</param>
        /// <param name="recipientList">It is a list of recepients</param>
        /// <param name="keyIdentifier">This identifier will checks for email column key attribute to check for email</param>
        /// <returns>returns a list of validated recepients from the catalog</returns>
        List<string> RecipientsFoundInCatalog(XDocument CatalogFileData, List<string> recipientList, string keyIdentifier);

        /// <summary>
        /// It components the catalog file validation result.
        /// </summary>
        /// <param name="xmlDoc">It contains catalog data xml content</param>
        /// <param name="keyIdentifier">This identifier will checks for email column key attribute to check for email</param>
        /// <returns>it returns email catalog as a list</returns>
        List<string> GetCatalogValues(XDocument xmlDoc, string keyIdentifier);

        /// <summary>
        /// It collects the domain blacklist error
        /// </summary>
        /// <param name="selectedClient">contains selected mode name2</param>
        /// <returns>It contains the list of domain blacklist error </returns>
        IEnumerable<XElement> GetBlacklistDomainConfigValues(string selectedClient);


        /// <summary>
        /// It check advancesesarcher error
        /// </summary>
        /// <param name="allRecipient">It makes a list of recepients</param>
        /// <param name="selectedClientNode">it holds the client node connected to the (catalogFileData) xml document</param>
        /// <param name="keyIdentifier">This identifier will checks for email column key attribute to check for email</param>
        /// <param name="catalogFileData">It contains catalog data xml content</param>
        /// <param name="WhitelistsDomains">It contains the whitelisted domains</param>
        /// <param name="advancedMatchSearchInput">It contains the input values which should matched for doing the advance search</param>
        /// <param name="minTargetMatchRequired">It the threshold value set for the advance search</param>
        /// <returns>if validation does not success it returns false and if validation success it returns true</returns>
        bool AdvanceSearchErrorCheck(List<string> allRecipient, string selectedClientNode, string keyIdentifier,
            XDocument catalogFileData, List<string>WhitelistsDomains, AdvancedMatchCatalogData advancedMatchSearchInput,
            int minTargetMatchRequired);

        /// <summary>
        /// It gets the black listed domains for the selected client
        /// </summary>
        /// <param name="selectedClient">contains selected mode name2</param>
        /// <returns>return the blacklisted domains</returns>
        List<string> GetBlacklistDomains(string selectedClient);


        /// <summary>
        /// Email address containing blacklist domain is an error.
        /// </summary>
        /// <param name="blacklistDomains">it contains the list of blacklisted domains</param>
        /// <param name="blacklistCondition">it check for blacklist condition to the recepients</param>
        /// <param name="recepientList">it contains list of recepients</param>
        /// <returns>returns true if the recepient domain is in blacklisted domain and returns false if the recepient domain is not black listed domain</returns>
        bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition,
            List<string> recepientList);

        /// <summary>
        /// This is the single-recipient overload of the list version above. The compiler picks
        /// between them by the type of the third argument, so a bare null there is ambiguous and
        /// needs a cast.
        /// </summary>
        bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition, string recepient);

        /// <summary>
        /// Email domains are checked for errors in the recipient list
        /// </summary>
        /// <param name="blacklistDomains">it contain the list of blacklisted domains</param>
        /// <param name="blacklistCondition">it has the check condition fot the recepients</param>
        /// <param name="recipientList">it contains the list of recepeints</param>
        /// <param name="IsBlacklistError">It check for blackList check flag is enabled or disabled</param>
        /// <returns>it returns true if the error comes for the validating domain in the recepient and it returns false if it successfully pass all the blacklisted domain check</returns>
        bool BlackListedRecipientErrorCheck(List<string> blacklistDomains, bool blacklistCondition,
            List<string> recipientList, bool IsBlacklistError);

        /// <summary>
        /// All email addresses in the recipient list are checked in the catalog select
        /// </summary>
        /// <param name="recipientList">it contains list of recepients..</param>
        /// <param name="keyIdentifier">This identifier will checks for email column key attribute to check for email</param>
        /// <param name="catalogFileData">It contains catalog data xml content</param>
        /// <returns>it returns true if the recepients are found in the catalog(catalogFileData)</returns>
        bool IsRecipientFoundInCatalog(List<string> recipientList, string keyIdentifier, XDocument catalogFileData);

        /// <summary>
        /// It get the catalog look up values for recepient . In - Searcher All Email addresses in the recipient list are checked in the  catalog select check E-V-T only   
        /// </summary>
        /// <param name="email">it contains the email for which the the catalog look up need to  check.</param>
        /// <param name="domain">domain of the email</param>
        /// <param name="keyIdentifier">This identifier will checks for email column key attribute to check for email</param>
        /// <param name="catalogFileData">It contains catalog data xml content</param>
        /// <returns>it return the xelement for the email passed from catalog named XElement.</returns>
        List<XElement> GetCatalogLookUpValuesForRecipient(string email, string domain, string keyIdentifier,
            XDocument catalogFileData);

        /// <summary>
        /// This function Converts Catalog recipient values to Dictionary 
        /// </summary>
        /// <param name="catalogNodes">catalog nodes </param>
        /// <param name="header">header row containing column names</param>
        /// <returns>Dictionary <column_name,column_value>.</returns>
        Dictionary<string, string> GetCatalogLookUpValue(XElement CatalogNodes, XElement header);
        /// <summary>
        /// This takes the same inputs as GetCatalogLookUpValue plus a caller-supplied dictionary
        /// with the same string-to-string shape as the return value.
        /// </summary>
        Dictionary<string, string> GetCatalogLookUpValue_new(XElement CatalogNodes, XElement header, Dictionary<string, string> catalogLookUp1);

        /// <summary>
        /// This takes the client name in the same form as GetBlacklistDomains and
        /// GetASByPassedEmails.
        /// </summary>
        List<string> GetASByPassedDomains(string selectedClient);

        /// <summary>
        /// The XElement result has the type expected by the header parameter of
        /// GetCatalogLookUpValue.
        /// </summary>
        XElement GetCatalogLookHeader(XDocument catalogFileData);
        string GetCatalogXMLFilePath(string filePath);
        /// <summary>
        /// This is typed as string, not bool, so callers compare its text rather than test a flag.
        /// </summary>
        string IsAdminAccess { get; set; }

        List<string> GetASByPassedEmails(string selectedClient);



    }
}
