/*
 * Tests how EmailValidationManager.BuildErrorModel turns a section model filled in by a check into
 * its display state. Findings come either from real CheckEmailAsync runs or from the Found helper,
 * which seeds one kind of finding into a bare model. Each test then asserts the single message,
 * the counts, whether the checkbox stays enabled and whether success is shown. The constructor
 * loads the en-US translations first, because the expected messages are the translated constants.
 */
using System.Collections.Generic;
using System.Linq;
using BravaTo.LanguagePack;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Job 6: the display model of each section, built from what its check found.</summary>
    public class ErrorModelTests
    {
        public ErrorModelTests()
        {
            Constants.setTranslationForConstants(new EVTResourceManager(), "en-US");
        }

        [Fact]
        public void BuildsTheDisplayModelOfCheckedAddresses()
        {
            var manager = new EmailValidationManager();
            List<RecipientSectionModel> to = manager.CheckEmailAsync(Constants.translatedTo, new List<string> { "a@gmail.com", "b@example.com" }, new List<string> { "gmail.com" }, false,
                new List<string> { "example.com" }, true, false, new List<string>());

            RecipientSectionModel blocked = manager.BuildErrorModel(to[0]);
            RecipientSectionModel allowed = manager.BuildErrorModel(to[1]);
            // The sender's domain is not in the allowed list, which yields a warning rather than
            // an error.
            FromSectionModel from = manager.BuildErrorModel(manager.CheckEmailAsync(Constants.translatedFrom, "me@other.example", new List<string> { "example.com" }));

            // A lone error is moved into SingleErrorMessage, its count drops to 0 and the checkbox
            // is disabled.
            Assert.Equal((Constants.translatedProhibitedDomain, 0, false, false), (blocked.SingleErrorMessage, blocked.ErrorCount, blocked.isCheckboxEnabled, blocked.IsSuccessVisible));
            Assert.Equal((null, true, true), (allowed.SingleErrorMessage, allowed.isCheckboxEnabled, allowed.IsSuccessVisible));
            Assert.Equal((Constants.translatedFromDomainIsInvalid, 0, true, false), (from.SingleErrorMessage, from.WarningCount, from.isCheckboxEnabled, from.IsSuccessVisible));
        }

        /// <summary>
        /// Adds total numbered messages of one kind ("error 1", "error 2", …) to the matching list
        /// and sets every count to total; a null finding leaves the lists empty and all counts at
        /// 0.
        /// </summary>
        private static T Found<T>(T model, string finding, int total) where T : SectionModel
        {
            List<string> list = finding == "error" ? model.Errors : finding == "override" ? model.OverrideErrors : finding == "warning" ? model.Warnings : new List<string>();
            list.AddRange(Enumerable.Range(1, total).Select(i => finding + " " + i));
            model.TotalErrorCount = model.ErrorCount = model.OverridesCount = model.WarningCount = finding == null ? 0 : total;
            return model;
        }

        /// <summary>
        /// Trace of the second row: two subject errors stay in the list with ErrorCount 2, so there
        /// is no single message and the checkbox turns off; a single finding becomes the message
        /// and its count drops to 0.
        /// </summary>
        [Theory]
        [InlineData("Subject", "warning", 1, "warning 1", true, false)]
        [InlineData("Subject", "error", 2, null, false, false)]
        [InlineData("Body", "error", 1, "error 1", false, false)]
        [InlineData("Body", null, 0, null, true, true)]
        [InlineData("Attachment", "override", 1, "override 1", true, false)]
        [InlineData("Attachment", null, 0, null, true, true)]
        [InlineData("Graphic", "warning", 1, "warning 1", true, false)]
        [InlineData("Recipient", "override", 1, "override 1", true, false)]
        public void ShowsASingleFindingAsOneMessageAndSuccessOnlyWithoutFindings(string section, string finding, int total, string single, bool checkbox, bool success)
        {
            var manager = new EmailValidationManager();
            SectionModel model;
            switch (section)
            {
                case "Subject": model = manager.BuildErrorModel(Found(new SubjectSectionModel { isCheckboxEnabled = true }, finding, total)); break;
                case "Body": model = manager.BuildErrorModel(Found(new BodySectionModel("en-US", new EVTResourceManager()) { isCheckboxEnabled = true, IsSuccessVisible = true }, finding, total)); break;
                case "Attachment": model = manager.BuildErrorModel(Found(new AttachmentSectionModel { isCheckboxEnabled = true }, finding, total)); break;
                case "Graphic": model = manager.BuildErrorModel(Found(new GraphicSectionModel { isCheckboxEnabled = true }, finding, total)); break;
                default: model = manager.BuildErrorModel(Found(new RecipientSectionModel(), finding, total)); break;
            }

            Assert.Equal((single, checkbox, success), (model.SingleErrorMessage, model.isCheckboxEnabled, model.IsSuccessVisible));
            // The count is 0 when the finding was lifted into the single message, otherwise it
            // keeps its total.
            Assert.Equal(single == null ? total : 0, finding == "error" ? model.ErrorCount : finding == "override" ? model.OverridesCount : model.WarningCount);
        }

        [Fact]
        public void AnAdvanceSearchFindingHidesTheAttachmentsAdvanceSearchSuccess()
        {
            // The nested AdvanceSearchResult carries its own counts; one warning there hides the
            // advance-search success, while an empty result leaves it visible.
            var model = new AttachmentSectionModel { AdvanceSearchResult = new AttachmentSectionModel { WarningCount = 1 } };

            Assert.False(new EmailValidationManager().BuildErrorModel(model).IsAdvanceSearchSuccessVisible);
            Assert.True(new EmailValidationManager().BuildErrorModel(new AttachmentSectionModel { AdvanceSearchResult = new AttachmentSectionModel() }).IsAdvanceSearchSuccessVisible);
        }
    }
}
