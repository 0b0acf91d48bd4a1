/*
 * Runs a text search over an outbound email's subject and reshapes the findings into the API
 * result. SubjectValidationResult decides from configuration whether the check runs, then calls
 * ValidateEmailSubject. That method builds search features for the client's "Subject" node from
 * the sender and recipient lists and passes the subject to the injected manager. Each search hit
 * is then converted and filed as an error or a warning. A null return means the check was
 * bypassed, disabled or failed.
 */
using System;
using System.Threading.Tasks;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;
using System.Collections.Generic;
using BravaTo.LanguagePack;
using Ralvibex.OutboundEmailValidation.BL.Models;

namespace BRAVATO.API.CoreFeatures
{
    public class SubjectValidation : ISubjectValidation
    {
        private IEmailValidationManager _emailValidationManager;
        public SubjectValidation(IEmailValidationManager emailValidationManager)
        {
            _emailValidationManager = emailValidationManager;
        }
        #region Subject Validation Methodss
        /// <summary>
        /// Loads the client's search configuration and validates the subject through the manager,
        /// using a fixed "en-US" locale. It logs and returns null on any exception, and
        /// SubjectValidationResult treats that null as a failed check.
        /// </summary>
        public SubjectSectionModel ValidateEmailSubject(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            try
            {
                SubjectValidationModel Validation = new SubjectValidationModel();
                Validation.Subject = emailItems.Subject.Subject;

                SearchValidator searchValidationProperties = new BravaTo.Searcher.SearchValidator();

                SubjectSectionModel subjectResults = new SubjectSectionModel();

                // Builds a configuration reader for each call over an XMLParser bound to this
                // email's client ID. The search features below are built from the "Subject" node
                // of appConfiguration.clienNode.
                Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration _appconfiguration = new Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration(false, true, new XMLParser(emailItems.ClientId));
                searchValidationProperties = _appconfiguration.BuildSearchFeatures(appConfiguration.clienNode, "Subject", emailItems.Recipient.From, emailItems.Recipient.To, emailItems.Recipient.CC, emailItems.Recipient.BCC);
                EVTResourceManager resourceManager = new EVTResourceManager();
                subjectResults = _emailValidationManager.ValidateEmailSubject(Validation.Subject, searchValidationProperties, appConfiguration.TextSearchEnabled, appConfiguration.PrecheckDetailsSubject, Validation.CompanyName, "en-US", resourceManager, null, null,false,null);
                return subjectResults;
            }
            catch (Exception ex)
            {

                Logger.WriteToErrLog(ex, "ValidateEmailSubject");
                return null;
            }
        }
        /// <summary>
        /// Returns a null task, not a completed one, in four cases: subject checking is bypassed,
        /// text search or subject search is disabled, validation failed, or an exception occurred.
        /// Callers must therefore check for null before awaiting.
        /// </summary>
        public Task<SubjectValidationResultModel> SubjectValidationResult(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            try
            {
                if (!appConfiguration.CheckByPassSubject)
                {
                    SubjectSectionValidationResultModel subjectValidationResult = new SubjectSectionValidationResultModel();
                    if (appConfiguration.TextSearchEnabled && appConfiguration.SubjectSearchEnabled)
                    {
                        subjectValidationResult.ValidateEmailSubject = ValidateEmailSubject(appConfiguration, emailItems);

                        if (subjectValidationResult.ValidateEmailSubject == null)
                        {
                            return null;
                        }
                        else
                        {

                            // searchResults is left out of the property copy because the
                            // searcher's SearchResults and the API's SearchResults are different
                            // types. They are converted one by one below instead.
                            List<string> excludeList = new List<string>() { "searchResults" };
                            BRAVATO.API.Models.SubjectValidationResultModel outputResult = new BRAVATO.API.Models.SubjectValidationResultModel();
                            Common.CopyProperties(subjectValidationResult.ValidateEmailSubject, outputResult, excludeList);
                            List<BRAVATO.API.Models.SearchResults> searchLst = new List<BRAVATO.API.Models.SearchResults>();
                            if (subjectValidationResult.ValidateEmailSubject.searchResults != null && subjectValidationResult.ValidateEmailSubject.searchResults.Count > 0)
                            {
                                foreach (BravaTo.Searcher.SearchResults item in subjectValidationResult.ValidateEmailSubject.searchResults)
                                {

                                    BRAVATO.API.Models.SearchResults searchItem = new BRAVATO.API.Models.SearchResults();
                                    Common.CopyProperties(item, searchItem);
                                    // Every search hit adds exactly one message: its ErrorString
                                    // goes to Errors when isError is set and to Warnings
                                    // otherwise.
                                    if (searchItem.isError)
                                    {
                                        outputResult.Errors.Add(searchItem.ErrorString);
                                    }
                                    else
                                    {
                                        outputResult.Warnings.Add(searchItem.ErrorString);
                                    }
                                    searchLst.Add(searchItem);
                                }
                            }
                            outputResult.searchResults = searchLst;
                            // The subject is valid only when both lists are empty. For example,
                            // two warning hits give false.
                            if (outputResult.Warnings.Count == 0 && outputResult.Errors.Count == 0) { outputResult.isSubjectValid = true; }
                            else { outputResult.isSubjectValid = false; }
                            return Task.FromResult(outputResult);
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {

                Logger.WriteToErrLog(ex, "SubjectValidationResult");
                return null;
            }
        }
        #endregion
    }
}
