/*
 * Carries the email body, its search results and three content flags with the same names as the
 * out flags of WordDocSearcher.PerformWordSearchBody, together with a culture and resource
 * manager.
 */
using System.Collections.Generic;
using BravaTo.LanguagePack;
using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    public class BodySectionModel : SectionModel
    {
        /// <summary>
        /// LanguageCulture and ResourceManager are get-only and set only here, so a model keeps one
        /// culture and one resource manager for its whole life.
        /// </summary>
        public BodySectionModel(string languageCulture, EVTResourceManager resourceManager)
        {
            LanguageCulture = languageCulture;
            ResourceManager = resourceManager;
        }

        public string LanguageCulture { get; }

        public EVTResourceManager ResourceManager { get; }

        public string EmailBody { get; set; }

        public List<SearchResults> searchResults { get; set; }

        public bool ContainsCompanyName { get; set; }

        public bool ContainsRecipientEmailAddresses { get; set; }

        public bool ContainsSameDomainEmailAddresses { get; set; }
    }
}
