/*
 * Declares validation of the mail body and the subject into BodySectionModel and
 * SubjectSectionModel, sharing the search validator, precheck details, company name, recipients
 * and language resources.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IEmailBodyValidator
    {
        /// <summary>
        /// The catalog document, the overall advance search flag and the match data are optional,
        /// defaulting to null, false and null.
        /// </summary>
        BodySectionModel ValidateEmailBody(string dataToValidate, string bodyType, string plainText, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, List<string> Recipients, string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null);

        /// <summary>
        /// Subject validation takes the same optional trailing parameters as ValidateEmailBody.
        /// </summary>
        SubjectSectionModel ValidateEmailSubject(string dataToValidate, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, string CompanyName, string languageCulture, EVTResourceManager resourceManager, List<string> Recipients, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null);
    }
}
