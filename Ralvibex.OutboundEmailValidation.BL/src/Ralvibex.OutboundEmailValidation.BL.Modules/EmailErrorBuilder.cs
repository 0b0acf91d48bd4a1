/*
 * Sets the display state of each validation section model once its Errors, OverrideErrors and
 * Warnings lists are filled. Every overload checks the lists in priority order: errors, then
 * override errors, then warnings. Only the first non-empty list is acted on. When TotalErrorCount
 * is exactly 1, that list's count is zeroed and its first entry's text becomes SingleErrorMessage.
 * The overloads differ in how they set the checkbox and success flags, and the subject, body and
 * attachment overloads also consult AdvanceSearchResult first. Each overload changes the model it
 * receives and returns that same instance. On any exception it logs and returns the model with
 * whatever was already set.
 */
using BravaTo.EventLogger;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Linq;


namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class EmailErrorBuilder : IEmailErrorBuilder
    {
        /// <summary>
        /// Created per builder and used only by the catch blocks.
        /// </summary>
        public ErrorLogger errorLogger = new ErrorLogger();
        /// <summary>
        /// Recipient version: errors disable the checkbox, while override errors or warnings enable
        /// it. All three lists empty or null means success.
        /// </summary>
        public RecipientSectionModel BuildErrorModel(RecipientSectionModel errorModel)
        {
            try
            {
                bool isSuccessVisible = true;

                if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                {
                    errorModel.isCheckboxEnabled = false;
                    isSuccessVisible = false;
                    // Example: one error with TotalErrorCount 1 sets ErrorCount to 0 and
                    // SingleErrorMessage to that error. With TotalErrorCount 2, both are left
                    // unchanged and only the checkbox and success state are set.
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.ErrorCount = 0;
                        // The message is the ToString of the first entry, so its wording depends
                        // on that entry type.
                        errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                    }
                }
                else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                {
                    errorModel.isCheckboxEnabled = true;
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.OverridesCount = 0;
                        errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                    }
                }
                else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                {
                    errorModel.isCheckboxEnabled = true;
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.WarningCount = 0;
                        errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                    }
                }

                // Success is shown only when every list is empty and the row is not the "Select
                // all" entry, and success forces the checkbox on. A "Select all" row with no
                // findings gets IsSuccessVisible false and keeps its incoming checkbox state.
                if (isSuccessVisible && errorModel.Displaytext != "Select all")
                {
                    errorModel.IsSuccessVisible = true;
                    errorModel.isCheckboxEnabled = true;
                }
                else
                {
                    errorModel.IsSuccessVisible = false;
                }
                return errorModel;
            }
            catch (System.Exception ex)
            {
                // The model is returned even after a failure, possibly partly updated.
                errorLogger.LogException(ex);
                return errorModel;
            }
        }

        /// <summary>
        /// Same rules as the recipient version, but without the "Select all" exception.
        /// </summary>
        public FromSectionModel BuildErrorModel(FromSectionModel errorModel)
        {
            try
            {
                bool isSuccessVisible = true;
                if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                {
                    errorModel.isCheckboxEnabled = false;
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.ErrorCount = 0;
                        errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                    }
                }
                else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                {
                    errorModel.isCheckboxEnabled = true;
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.OverridesCount = 0;
                        errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                    }
                }
                else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                {
                    errorModel.isCheckboxEnabled = true;
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.WarningCount = 0;
                        errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                    }

                }

                if (isSuccessVisible)
                {
                    errorModel.IsSuccessVisible = true;
                    errorModel.isCheckboxEnabled = true;
                }
                else
                {
                    errorModel.IsSuccessVisible = false;
                }

                return errorModel;
            }
            catch (System.Exception ex)
            {
                errorLogger.LogException(ex);
                return errorModel;
            }
        }

        /// <summary>
        /// Subject version: if the advanced result reports warnings, overrides or a manual-inspect
        /// prompt, success is hidden without reading the three lists. In that case counts and
        /// SingleErrorMessage are left untouched.
        /// </summary>
        public SubjectSectionModel BuildErrorModel(SubjectSectionModel errorModel)
        {
            try
            {
                bool isSuccessVisible = true;

                if (errorModel.AdvanceSearchResult != null)
                {
                    if (errorModel.AdvanceSearchResult.WarningCount > 0 || errorModel.AdvanceSearchResult.OverridesCount > 0 || errorModel.AdvanceSearchResult.IsAdvanceSearchInspectManualVisible)
                    {
                        isSuccessVisible = false;
                    }
                    else
                    {
                        if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                        {
                            errorModel.isCheckboxEnabled = false;
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.ErrorCount = 0;
                                errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                            }
                        }
                        else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                        {
                            errorModel.isCheckboxEnabled = true;
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.OverridesCount = 0;
                                errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                            }
                        }
                        else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                        {
                            errorModel.isCheckboxEnabled = true;
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.WarningCount = 0;
                                errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                            }

                        }
                    }

                }
                else
                {
                    // With no advanced result, the lists are handled exactly as in the recipient
                    // version.
                    if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                    {
                        errorModel.isCheckboxEnabled = false;
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.ErrorCount = 0;
                            errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                        }
                    }
                    else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                    {
                        errorModel.isCheckboxEnabled = true;
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.OverridesCount = 0;
                            errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                        }
                    }
                    else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                    {
                        errorModel.isCheckboxEnabled = true;
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.WarningCount = 0;
                            errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                        }

                    }
                }

                // On success only the checkbox is enabled; IsSuccessVisible is not set to true, so
                // it keeps its incoming value. On failure the checkbox is recomputed as enabled
                // exactly when Errors is null or empty, which overrides what the branches above
                // set. Example: an advanced warning plus one error leaves the checkbox disabled.
                if (isSuccessVisible)
                {
                    errorModel.isCheckboxEnabled = true;
                }
                else
                {
                    errorModel.IsSuccessVisible = false;
                    errorModel.isCheckboxEnabled = errorModel.Errors == null || errorModel.Errors.Count == 0;
                }

                return errorModel;
            }
            catch (System.Exception ex)
            {
                errorLogger.LogException(ex);
                return errorModel;
            }
        }
        /// <summary>
        /// Body version: the same advanced-result gate as the subject, but override errors and
        /// warnings never touch the checkbox; only errors disable it.
        /// </summary>
        public BodySectionModel BuildErrorModel(BodySectionModel errorModel)
        {
            try
            {
                bool isSuccessVisible = true;

                if (errorModel.AdvanceSearchResult != null)
                {
                    // Any advanced warning, override or manual-inspect flag hides success, even
                    // when all three lists are empty.
                    if (errorModel.AdvanceSearchResult.WarningCount > 0 || errorModel.AdvanceSearchResult.OverridesCount > 0 || errorModel.AdvanceSearchResult.IsAdvanceSearchInspectManualVisible)
                    {
                        isSuccessVisible = false;
                    }
                    else
                    {
                        if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                        {
                            errorModel.isCheckboxEnabled = false;
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.ErrorCount = 0;
                                errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                            }
                        }
                        else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                        {
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.OverridesCount = 0;
                                errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                            }
                        }
                        else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                        {
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.WarningCount = 0;
                                errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                            }

                        }
                    }

                }
                else
                {
                    if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                    {
                        errorModel.isCheckboxEnabled = false;
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.ErrorCount = 0;
                            errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                        }
                    }
                    else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                    {
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.OverridesCount = 0;
                            errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                        }
                    }
                    else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                    {
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.WarningCount = 0;
                            errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                        }
                    }
                }

                // IsSuccessVisible is only ever cleared here and the checkbox is never enabled, so
                // on success both keep the values the model arrived with.
                if (!isSuccessVisible)
                {
                    errorModel.IsSuccessVisible = false;
                }
                return errorModel;
            }
            catch (System.Exception ex)
            {
                errorLogger.LogException(ex);
                return errorModel;
            }
        }


        /// <summary>
        /// Attachment version: the same list priority and single-message collapse, but the checkbox
        /// is never changed.
        /// </summary>
        public AttachmentSectionModel BuildErrorModel(AttachmentSectionModel errorModel)
        {
            try
            {
                bool isSuccessVisible = true;

                if (errorModel.AdvanceSearchResult != null)
                {
                    // An advanced warning, override or manual-inspect flag marks the attachment as
                    // not successful without checking the lists.
                    if (errorModel.AdvanceSearchResult.WarningCount > 0 || errorModel.AdvanceSearchResult.OverridesCount > 0 || errorModel.AdvanceSearchResult.IsAdvanceSearchInspectManualVisible)
                    {
                        isSuccessVisible = false;
                    }
                    else
                    {
                        if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                        {
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.ErrorCount = 0;
                                errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                            }
                        }
                        else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                        {
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.OverridesCount = 0;
                                errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                            }
                        }
                        else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                        {
                            isSuccessVisible = false;
                            if (errorModel.TotalErrorCount == 1)
                            {
                                errorModel.WarningCount = 0;
                                errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                            }
                        }
                    }
                }
                else
                {
                    if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                    {
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.ErrorCount = 0;
                            errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                        }
                    }
                    else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                    {
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.OverridesCount = 0;
                            errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                        }
                    }
                    else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                    {
                        isSuccessVisible = false;
                        if (errorModel.TotalErrorCount == 1)
                        {
                            errorModel.WarningCount = 0;
                            errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                        }

                    }
                }


                // The outcome goes to IsAdvanceSearchSuccessVisible when an advanced result
                // exists, and to IsSuccessVisible otherwise. The flag not chosen keeps its
                // incoming value.
                if (errorModel.AdvanceSearchResult != null)
                {
                    if (isSuccessVisible)
                        errorModel.IsAdvanceSearchSuccessVisible = true;
                    else
                        errorModel.IsAdvanceSearchSuccessVisible = false;
                }
                else
                {
                    if (isSuccessVisible)
                        errorModel.IsSuccessVisible = true;
                    else
                        errorModel.IsSuccessVisible = false;
                }

                return errorModel;
            }
            catch (System.Exception ex)
            {
                errorLogger.LogException(ex);
                return errorModel;
            }
        }

        /// <summary>
        /// Graphic version: no advanced-result check and no checkbox change. IsSuccessVisible is
        /// set both ways from the list check.
        /// </summary>
        public GraphicSectionModel BuildErrorModel(GraphicSectionModel errorModel)
        {
            try
            {
                bool isSuccessVisible = true;

                if (errorModel.Errors != null && errorModel.Errors.Count > 0)
                {
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.ErrorCount = 0;
                        errorModel.SingleErrorMessage = errorModel.Errors.FirstOrDefault().ToString();
                    }
                }
                else if (errorModel.OverrideErrors != null && errorModel.OverrideErrors.Count > 0)
                {
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.OverridesCount = 0;
                        errorModel.SingleErrorMessage = errorModel.OverrideErrors.FirstOrDefault().ToString();
                    }
                }
                else if (errorModel.Warnings != null && errorModel.Warnings.Count > 0)
                {
                    isSuccessVisible = false;
                    if (errorModel.TotalErrorCount == 1)
                    {
                        errorModel.WarningCount = 0;
                        errorModel.SingleErrorMessage = errorModel.Warnings.FirstOrDefault().ToString();
                    }

                }

                // Unlike the body and subject versions, success here explicitly sets
                // IsSuccessVisible to true.
                if (isSuccessVisible)
                {
                    errorModel.IsSuccessVisible = true;
                }
                else
                {
                    errorModel.IsSuccessVisible = false;
                }
                return errorModel;
            }
            catch (System.Exception ex)
            {
                // As in the other overloads, a failure is logged and the partly updated model is
                // still returned.
                errorLogger.LogException(ex);
                return errorModel;
            }
        }

    }

}
