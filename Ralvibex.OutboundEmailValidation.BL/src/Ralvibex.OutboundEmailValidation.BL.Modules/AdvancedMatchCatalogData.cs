/*
 * Carries catalog data into the advance search managers, which read EmailsInCatalog for the
 * recipient to validate, CatalogLookUpValue as search parameters, and UnexpectedValuesFromCatalog
 * for the search input.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class AdvancedMatchCatalogData
    {
        public List<string> EmailsInCatalog { get; set; }
        public string FirstRecipient { get; set; }
        public string FirstRecipientDomain { get; set; }
        public List<XElement> CatalogLookUpValueList { get; set; }
        public List<string> UnexpectedValuesFromCatalog { get; set; }
        public XElement Header { get; set; }
        public Dictionary<string, string> CatalogLookUpValue { get; set; }
        public bool IsRecipientwithMultiRefValues { get; set; }
        public string KeyIdentifier { get; set; }
    }
}
