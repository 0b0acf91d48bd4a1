using BravaTo.EventLogger;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class AdvancedMatchSearchInput
    {
        private ICatalogFileReader _catalogFileReader { get; set; }
        private IBindAdvanceSearchResults _bindAdvanceSearchResults { get; set; }
        private ErrorLogger errorLogger = new ErrorLogger();
        public AdvancedMatchSearchInput()
        {
            _bindAdvanceSearchResults = new BindAdvanceSearchResults();
        }

        public AdvancedMatchCatalogData GetAdvancedMatchCatalogData(string KeyIdentifier, string selectedClientNode, CatalogMaintenanceOptions catalogMaintenanceOptions,
                                                                    XDocument catalogFileData, List<string> allRecipients)
        {
            var advancedMatchCatalogData = new AdvancedMatchCatalogData();
            Dictionary<string, string> CatalogLookUpValue = new Dictionary<string, string>();
            try
            {
                if (catalogMaintenanceOptions != null)
                {
                    if (catalogMaintenanceOptions.CatalogFormat == CatalogFormat.XML)
                    {
                        _catalogFileReader = new CatalogFileReader();
                    }
                    else
                    {
                        _catalogFileReader = new CatalogFileReaderClient();
                    }
                }
                else
                {
                    _catalogFileReader = new CatalogFileReader();
                }
                var allByPassedDomain = _catalogFileReader.GetASByPassedDomains(selectedClientNode);
                var allByPassedEmails = _catalogFileReader.GetASByPassedEmails(selectedClientNode);
                advancedMatchCatalogData.EmailsInCatalog = _catalogFileReader.RecipientsFoundInCatalog(catalogFileData, allRecipients, KeyIdentifier);
                if (allByPassedEmails.Count > 0 || allByPassedDomain.Count > 0)
                {
                    string recipientToValidate = "";
                    if (advancedMatchCatalogData.EmailsInCatalog.Count > 0)
                    {
                        foreach (string recipientMatch in advancedMatchCatalogData.EmailsInCatalog.Where(p => !allByPassedEmails.Any(p2 => p2.Equals(p))).Distinct().ToList())
                        {
                            var emailAddress = new List<string>() { recipientMatch }.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();
                            if (emailAddress.Where(p => !allByPassedDomain.Any(p2 => p2.Equals(p))).Distinct().ToList().Count > 0)
                            {
                                recipientToValidate = recipientMatch;
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(recipientToValidate) && advancedMatchCatalogData.EmailsInCatalog.Count > 0)
                        {
                            advancedMatchCatalogData.EmailsInCatalog = new List<string>();
                            advancedMatchCatalogData.EmailsInCatalog.Add(recipientToValidate);
                        }
                    }
                }

                advancedMatchCatalogData.FirstRecipient = advancedMatchCatalogData.EmailsInCatalog.Count == 0 ? allRecipients.FirstOrDefault() : advancedMatchCatalogData.EmailsInCatalog.FirstOrDefault();
                advancedMatchCatalogData.FirstRecipientDomain = advancedMatchCatalogData.FirstRecipient.Contains("@") ? advancedMatchCatalogData.FirstRecipient.Split('@')[1].ToLower() : advancedMatchCatalogData.FirstRecipient.ToLower();
                advancedMatchCatalogData.CatalogLookUpValueList = _catalogFileReader.GetCatalogLookUpValuesForRecipient(advancedMatchCatalogData.FirstRecipient, advancedMatchCatalogData.FirstRecipientDomain, KeyIdentifier, catalogFileData);
                advancedMatchCatalogData.Header = _catalogFileReader.GetCatalogLookHeader(catalogFileData);
                foreach (XElement catalogValue in advancedMatchCatalogData.CatalogLookUpValueList)
                {
                    CatalogLookUpValue = _catalogFileReader.GetCatalogLookUpValue_new(catalogValue, advancedMatchCatalogData.Header, CatalogLookUpValue);
                }
                advancedMatchCatalogData.CatalogLookUpValue = CatalogLookUpValue;
                advancedMatchCatalogData.KeyIdentifier = KeyIdentifier;
                advancedMatchCatalogData.UnexpectedValuesFromCatalog = UnexpectedCatalogValues.Of(_catalogFileReader, catalogFileData, advancedMatchCatalogData);
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
            }
            return advancedMatchCatalogData;
        }
    }
}
