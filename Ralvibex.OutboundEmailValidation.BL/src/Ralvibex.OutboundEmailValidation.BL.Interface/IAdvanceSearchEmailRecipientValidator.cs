/*
 * Declares a single operation that checks a mail's recipients against catalog data and domain
 * lists, returning a list of RecipientSectionModel entries.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Interface
{
    public interface IAdvanceSearchEmailRecipientValidator
    {
        /// <summary>
        /// mailItem is typed object, so any mail representation can be passed. The To, CC and BCC
        /// lists arrive separately, beside the emails list. minTargetMatchRequired is passed as a
        /// plain int.
        /// </summary>
        List<RecipientSectionModel> ValidateAdvanceSearchRecipients(object mailItem, List<string> emails, List<string> recipientListTo, List<string> recipientListCC, List<string> recipientListBCC, bool validateAsError, bool fourEyeCheckError, List<string> blacklistDomains, bool blacklistCondition, string keyIdentifier, bool blacklistError, bool blacklistFourEyeCheckError, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, List<string> WhitelistsDomains, string selectedclient, CatalogMaintenanceOptions CatalogMaintenanceOptions, AdvancedMatchCatalogData advancedMatchCatalogData, int minTargetMatchRequired);
    }
}
