using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BravaTo.Searcher.AdvanceSearchValidators;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// What the unexpected search looks for in a mail: the look-up values of the catalog entries other than the key recipient's
    /// </summary>
    internal static class UnexpectedCatalogValues
    {
        /// <summary>
        /// Each distinct key value is expanded to its look-up rows, using the text after its last
        /// '@' as the domain; a value without '@' is passed whole. The key recipient's rows are
        /// removed before the Header column values are collected.
        /// </summary>
        public static List<string> Of(ICatalogFileReader catalogFileReader, XDocument catalogFileData, AdvancedMatchCatalogData advancedMatchCatalogData)
        {
            string keyIdentifier = advancedMatchCatalogData.KeyIdentifier;
            return catalogFileReader.GetCatalogValues(catalogFileData, keyIdentifier).Distinct()
                .SelectMany(entry => catalogFileReader.GetCatalogLookUpValuesForRecipient(entry, entry.Split('@').Last(), keyIdentifier, catalogFileData))
                .Distinct()
                .Except(advancedMatchCatalogData.CatalogLookUpValueList)
                .SelectMany(row => catalogFileReader.GetCatalogLookUpValue(row, advancedMatchCatalogData.Header).Values)
                .Distinct()
                .ToList();
        }
    }
}
