/*
 * Validates an outgoing email and can record the outcome in an audit log. Recipient pre-validation
 * runs first. Unless it reports every recipient as whitelisted and valid, the recipient, subject,
 * body and attachment checks then run concurrently and their results are combined into one result
 * model. When auditing is enabled, the results are flattened into tables with sender and recipient
 * addresses masked, then inserted through the shared AuditLogBL instance. A separate method copies
 * attachments into a fresh per-user, timestamped working folder.
 */
using BRAVATO.API.BL_Layer;
using BRAVATO.API.DB_Models;
using BRAVATO.API.Helpers;
using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager.Entities;
using BravaTo.LanguagePack;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static Ralvibex.OutboundEmailValidation.BL.Entities.Constants;
using BRAVATO.ConfigurationManager;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// The four validators are supplied through the constructor, and each call to
    /// GetEmailValidationAsync uses them without keeping any state of its own between calls.
    /// </summary>
    public class EmailValidator : IEmailValidator
    {
        private readonly IRecipientValidation _recipientValidation;
        private readonly ISubjectValidation _subjectValidation;
        private readonly IBodyValidation _bodyValidation;
        private readonly IAttachmentValidation _attachmentValidation;
        /// <summary>
        /// One audit business-layer object is created per EmailValidator instance and is used only
        /// by writeResToAuditDatabase.
        /// </summary>
        AuditLogBL alBL = new AuditLogBL();

        public EmailValidator(IRecipientValidation recipientValidation, ISubjectValidation subjectValidation, IBodyValidation bodyValidation, IAttachmentValidation attachmentValidation)
        {
            _recipientValidation = recipientValidation;
            _subjectValidation = subjectValidation;
            _bodyValidation = bodyValidation;
            _attachmentValidation = attachmentValidation;
        }

        /// <summary>
        /// Only the first configuration object in appConfiguration is used, so the list must hold
        /// at least one element; an empty list makes FirstOrDefault return null, and the next line
        /// then throws a NullReferenceException.
        /// </summary>
        public async Task<EmailValidationResultModel> GetEmailValidationAsync(List<BRAVATO.ConfigurationManager.Entities.ConfigurationObject> appConfiguration, EmailItemsModel EmailItems)
        {
            // Constant translations are set from the configuration's culture before any validator
            // runs, so messages built during validation use that language.
            Constants.setTranslationForConstants(new EVTResourceManager(), appConfiguration.FirstOrDefault().LanguageCulture);
            EmailValidationResultModel result = new EmailValidationResultModel();
            var selectedConfiguration = appConfiguration.FirstOrDefault();
            var t4_RecipientPreValidation = _recipientValidation.RecipientPreValidationResultAsync(selectedConfiguration, EmailItems);
            await t4_RecipientPreValidation;

            if (t4_RecipientPreValidation != null)
            {
                // The full validation runs unless the pre-validation reports both that every
                // recipient is whitelisted and that the recipients are valid; if either flag is
                // false, all four checks run.
                if (!t4_RecipientPreValidation.Result.IsAllRecipientWhiteListed || !t4_RecipientPreValidation.Result.isRecipientValid)
                {
                    // The pre-validation's validity flag is handed on, so the full recipient check
                    // can build on the earlier result.
                    var t1_RecipientValidation = _recipientValidation.RecipientValidationResultAsync(selectedConfiguration, EmailItems, t4_RecipientPreValidation.Result.isRecipientValid);
                    var t2_SubjectValidation = _subjectValidation.SubjectValidationResult(selectedConfiguration, EmailItems);
                    var t3_BodyValidation = _bodyValidation.BodyValidationResult(selectedConfiguration, EmailItems);
                    var t4_AttachmentValidation = _attachmentValidation.AttachmentValidationResult(selectedConfiguration, EmailItems);
                    List<Task> lstTask = new List<Task>();

                    // Null tasks are left out of the list because Task.WhenAll throws on a null
                    // element.
                    if (t1_RecipientValidation != null) lstTask.Add(t1_RecipientValidation);
                    if (t2_SubjectValidation != null) lstTask.Add(t2_SubjectValidation);
                    if (t3_BodyValidation != null) lstTask.Add(t3_BodyValidation);
                    if (t4_AttachmentValidation != null) lstTask.Add(t4_AttachmentValidation);

                    await Task.WhenAll(lstTask);

                    result.RecipientValidationResult = t1_RecipientValidation?.Result;
                    // The sender result and the whitelist flag come only from the pre-validation,
                    // so they are copied onto the full recipient result.
                    result.RecipientValidationResult.FromEmailValidationResult = t4_RecipientPreValidation?.Result.FromEmailValidationResult;
                    result.RecipientValidationResult.IsAllRecipientWhiteListed = t4_RecipientPreValidation.Result.IsAllRecipientWhiteListed;
                    result.SubjectValidationResult = t2_SubjectValidation?.Result;
                    result.BodyValidationResult = t3_BodyValidation?.Result;
                    result.AttachmentValidationResult = t4_AttachmentValidation?.Result;
                }
                else
                {
                    // On the whitelisted path, the pre-validation result stands in as the
                    // recipient result, and the subject, body and attachment results stay unset.
                    result.RecipientValidationResult = t4_RecipientPreValidation.Result; 
                }
            }
            if (selectedConfiguration.EnableAuditLog)
            {
                result.EmailGuid = writeResToAuditDatabase(selectedConfiguration, EmailItems, result);
            }
            else
            {
                // Without auditing, a default Guid is returned instead of an audit id.
                result.EmailGuid = new Guid();
            }
            // Wrapping the result in Task.FromResult and awaiting it just yields the same result
            // object.
            return await Task.FromResult(result);
        }

        private Guid writeResToAuditDatabase(ConfigurationObject _appConfiguration, EmailItemsModel emailItems, EmailValidationResultModel result)
        {
            try
            {
                // Round-trips the recipient result through Common's serialize and deserialize
                // helpers; the address masking below edits recipientResults, the object produced
                // by that round trip.
                var serialResult = Common.GetConvertedValue(result.RecipientValidationResult, "serializeobject");
                RecipientValidationResultModel recipientResults = Common.GetDeserializeobject<RecipientValidationResultModel>(serialResult);

                DataSet dsAudit = new DataSet();
                AuditLog objAudit = new AuditLog();
                // Local server time, not UTC.
                objAudit.DialogEndTime = DateTime.Now;
                objAudit.ClientAccountName = _appConfiguration.ClientAccountName;
                objAudit.AgentEmail = emailItems.Recipient.From;
                if (result.RecipientValidationResult != null)
                {
                    // ValidationCheck is true exactly when the full validation path ran; a missing
                    // recipient result also counts as true.
                    objAudit.ValidationCheck = (!result.RecipientValidationResult.IsAllRecipientWhiteListed || !result.RecipientValidationResult.isRecipientValid) ? true : false;
                }
                else
                {
                    objAudit.ValidationCheck = true;
                }
                // The counts are narrowed to short; a total above 32767 would not fit.
                objAudit.TotalErrors = (short)GetWarnigsorErrCnt(result, "Errors");
                objAudit.TotalWarnings = (short)GetWarnigsorErrCnt(result, "Warnings");
                // The attachment count is taken from provider.FileData, not from the Attachments
                // list.
                objAudit.AttachmentCounts = emailItems.provider.FileData.Count;


                // The ID property is left out of the audit row.
                DataTable auditLogTable = Common.TtypeToDataTable(objAudit, new List<string>() { "ID" });

                // Properties mapped to "serializeobject" are passed to Common.TtypeToDataTable by
                // name, together with a list of type names.
                Dictionary<string, string> dictionaryobj = new Dictionary<string, string>();
                dictionaryobj.Add("FromEmailValidationResult", "serializeobject");
                dictionaryobj.Add("RecipientEmailValidationResult", "serializeobject");
                dictionaryobj.Add("ValidateMultipleDomainRecipients", "serializeobject");
                if (recipientResults.FromEmailValidationResult != null)
                {
                    // Clears the sender address before the recipient result is written to the
                    // audit table.
                    recipientResults.FromEmailValidationResult.FromEmail = "";
                }
               
                if (recipientResults?.RecipientEmailValidationResult != null)
                {
                    foreach (var item in recipientResults?.RecipientEmailValidationResult)
                    {
                        // The counter is reset for each dictionary entry, so numbering restarts
                        // per entry. For example, two entries holding two recipients and one
                        // recipient become Recipient1, Recipient2, then Recipient1 again.
                        int i = 1;
                        foreach (var recipientResult in item.Value)
                        {
                            recipientResult.recipientEmail = "Recipient" + i++;
                        }
                    }
                }
                DataTable recipientTable = Common.TtypeToDataTable(recipientResults, null, dictionaryobj, new List<string>() { "FromSectionValidationResultModel", "Dictionary`2", "MultiDomainValidationResultModel" });

                dsAudit.Tables.Add(recipientTable);


                dictionaryobj = new Dictionary<string, string>();
                dictionaryobj.Add("searchResults", "serializeobject");
                dictionaryobj.Add("Warnings", "serializeobject");
                dictionaryobj.Add("Errors", "serializeobject");
                // The rename map gives the subject columns their own names, because the subject
                // and body results both have Warnings, Errors and searchResults properties; the
                // body table below uses the _Body suffixes.
                DataTable subjectTable = Common.TtypeToDataTable(result.SubjectValidationResult, new List<string>() { "EmailSubject" }, dictionaryobj, new List<string>() { "SearchResults", "List`1" }, new Dictionary<string, string>() { { "Warnings", "Warnings_subject" }, { "Errors", "Errors_subject" }, { "searchResults", "searchResults_subject" } });
                dsAudit.Tables.Add(subjectTable);

                dictionaryobj = new Dictionary<string, string>();
                dictionaryobj.Add("searchResults", "serializeobject");
                dictionaryobj.Add("Warnings", "serializeobject");
                dictionaryobj.Add("Errors", "serializeobject");
                DataTable bodyTable = Common.TtypeToDataTable(result.BodyValidationResult, new List<string>() { "EmailBody" }, dictionaryobj, new List<string>() { "SearchResults", "List`1" }, new Dictionary<string, string>() { { "Warnings", "Warnings_Body" }, { "Errors", "Errors_Body" }, { "searchResults", "searchResults_Body" } });
                dsAudit.Tables.Add(bodyTable);

                dictionaryobj = new Dictionary<string, string>();
                dictionaryobj.Add("AttachmentResult", "serializeobject");
                dictionaryobj.Add("GraphicSectionResult", "serializeobject");
                DataTable attachmentTable = Common.TtypeToDataTable(result.AttachmentValidationResult, null, dictionaryobj, new List<string>() { "List`1" });
                dsAudit.Tables.Add(attachmentTable);

                // The four per-check tables are merged into one table by
                // Common.MergeDataSettoTable.
                var dtMerge = Common.MergeDataSettoTable(dsAudit);

                // The insert receives a new DataSet holding the audit row table first and the
                // merged validation table second.
                dsAudit = new DataSet();
                dsAudit.Tables.Add(auditLogTable);
                dsAudit.Tables.Add(dtMerge);

                var emailGuid = alBL.InsertintoAuditLogTable(dsAudit, true);
                // When the insert returns an empty string, a default Guid is returned; for any
                // other return value, the Guid held by objAudit is returned rather than the
                // returned string.
                if (emailGuid == "")
                {
                    return new Guid();
                }
                else
                {
                    return objAudit.EmailGUID;
                }

            }
            catch (Exception e)
            {
                // Any failure while building or inserting the audit record is logged and gives a
                // default Guid, so the validation result is still returned to the caller.
                Logger.WriteToErrLog(e, "writeResToAuditDatabase");
                return new Guid();
            }
        }

        /// <summary>
        /// Any type other than "Errors" or "Warnings" falls through the switch and returns 0.
        /// </summary>
        private int GetWarnigsorErrCnt(EmailValidationResultModel res, string type)
        {
            int count = 0;

            switch (type)
            {
                case "Errors":
                    // Sums the error counts of every recipient in every dictionary entry, then
                    // adds the multi-domain, subject and body errors. For example, recipients with
                    // 1 and 2 errors plus one subject error give 4. Attachment results are not
                    // counted.
                    if (res.RecipientValidationResult != null && res.RecipientValidationResult.RecipientEmailValidationResult != null)
                    {
                        foreach (var item in res.RecipientValidationResult.RecipientEmailValidationResult)
                        {
                            foreach (var recipientResult in item.Value)
                            {
                                count += recipientResult.Errors.Count;
                            }
                        }
                        if (res.RecipientValidationResult.ValidateMultipleDomainRecipients != null)
                        {
                            count = count + res.RecipientValidationResult.ValidateMultipleDomainRecipients.Errors.Count;
                        }
                    }
                    if (res.SubjectValidationResult != null)
                    {
                        count = count + res.SubjectValidationResult.Errors.Count;
                    }
                    if (res.BodyValidationResult != null && res.BodyValidationResult.Errors != null)
                    {
                        count = count + res.BodyValidationResult.Errors.Count;
                    }

                    break;
                case "Warnings":
                    if (res.RecipientValidationResult != null && res.RecipientValidationResult.RecipientEmailValidationResult != null)
                    {
                        foreach (var item in res.RecipientValidationResult.RecipientEmailValidationResult)
                        {
                            foreach (var recipientResult in item.Value)
                            {
                                count += recipientResult.Warnings.Count;
                            }
                        }
                        if (res.RecipientValidationResult.ValidateMultipleDomainRecipients != null)
                        {
                            count = count + res.RecipientValidationResult.ValidateMultipleDomainRecipients.Warnings.Count;
                        }
                    }
                    if (res.SubjectValidationResult != null)
                    {
                        count = count + res.SubjectValidationResult.Warnings.Count;
                    }
                    if (res.BodyValidationResult != null && res.BodyValidationResult.Warnings != null)
                    {
                        count = count + res.BodyValidationResult.Warnings.Count;
                    }
                    // Unlike the error count, the warning count also includes the sender's
                    // warnings.
                    if (res.RecipientValidationResult!=null)
                    {
                        if (res.RecipientValidationResult.FromEmailValidationResult?.Warnings !=null)
                        {
                            count = count + res.RecipientValidationResult.FromEmailValidationResult.Warnings.Count;
                        }
                    }

                    break;
            }

            return count;
        }

     
        public async Task<EmailItemsModel> GetAttachments(EmailItemsModel emailItems)
        {
            try
            {
                // The folder name joins the APIFilePath setting, the logged-in user and a
                // timestamp precise to a ten-thousandth of a second, with no separator between the
                // user and the timestamp.
                string tempFilePath = System.Configuration.ConfigurationManager.AppSettings["APIFilePath"] + "\\" + emailItems.LoggedInUser + System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
                if (!System.IO.Directory.Exists(tempFilePath))
                {
                    System.IO.Directory.CreateDirectory(tempFilePath);
                }
                else
                {
                    // An existing folder with the same name is deleted with its contents and
                    // recreated, so copying always starts in an empty folder.
                    DirectoryInfo folder = new DirectoryInfo(tempFilePath);
                    folder.Delete(true);
                    System.IO.Directory.CreateDirectory(tempFilePath);
                }

                // The trailing separator makes the prefix check below reject sibling folders whose
                // names only start the same; for example, a path ending in "\a10\x" does not start
                // with "\a1\".
                string tempFolderFullPath = Path.GetFullPath(tempFilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                foreach (var item in emailItems.Attachments)
                {
                    // The source stream is opened from the original filepath before the next line
                    // overwrites filepath with the destination path; the using block disposes it
                    // after the copy.
                    using (item.FileStream = new FileStream(item.filepath, FileMode.Open))
                    {
                        // Path.GetFileName keeps only the last segment of FileName, and the check
                        // that follows rejects any result that still resolves outside the working
                        // folder.
                        item.filepath = Path.Combine(tempFilePath, Path.GetFileName(item.FileName));
                        if (!Path.GetFullPath(item.filepath).StartsWith(tempFolderFullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            // The throw is caught below, so copying stops at this item and the
                            // model is returned with earlier items already pointing into the
                            // working folder.
                            throw new InvalidOperationException("Attachment file name does not resolve to a file inside the working folder.");
                        }
                        using (FileStream fs = new FileStream(item.filepath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
                        {
                            await item.FileStream.CopyToAsync(fs);
                        }
                    }
                }
                return emailItems;
            }
            catch (Exception e)
            {
                // On any failure the error is logged and the same model is returned, possibly with
                // only some attachments copied.
                Logger.WriteToErrLog(e, "AddAttachment");
                return emailItems;
            }
        }
    }
}
