/*
 * Declares the word searches over attachments, body and subject, each returning a SearchResults
 * list. The interface is internal, so it can be used only within its own assembly.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Include methods of EmailSearchManager Module
    /// </summary>
    internal interface IEmailWordSearchManager
    {
        /// <summary>
        /// Takes two SearchValidator parameters, attachmentSearchValidator and searchValidator.
        /// newfilePath and the three Contains flags are out values that an implementation must
        /// assign before it returns.
        /// </summary>
        List<SearchResults> AttachmentSearchManager(SearchValidator attachmentSearchValidator, string filePath, List<string> textSearchExtensions, out string newfilePath, List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator, bool isPassProtected);

        /// <summary>
        /// Receives both the plain body and the HTML body.
        /// </summary>
        List<SearchResults> BodySearchManager(SearchValidator bodySearchValidator, string body, string htmlBody, List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator);

        /// <summary>
        /// Unlike the other two searches, this one takes no precheck details or recipients and has
        /// no out flags.
        /// </summary>
        List<SearchResults> SubjectSearchManager(SearchValidator subjectSearchValidator, string subject, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator);
    }
}
