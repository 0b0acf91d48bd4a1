/*
 * Tests the recipient checks of EmailValidationManager. CheckEmailAsync takes the sender or the
 * recipient list together with the client's domain lists and returns a model per address with its
 * category and findings. ValidateMultipleDomainRecepients counts domains across To, CC and
 * optionally BCC, and also reads the previous email quoted in the body.
 * ValidateRecepientSectionErrors folds the domain message into the recipient rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BravaTo.LanguagePack;
using BRAVATO.ConfigurationManager.Entities;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Xunit;
using Constants = Ralvibex.OutboundEmailValidation.BL.Entities.Constants;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Job 4: the sender, the recipients and the multiple-domain rule.</summary>
    public class RecipientCheckTests
    {
        public RecipientCheckTests()
        {
            Constants.setTranslationForConstants(new EVTResourceManager(), "en-US");
        }

        /// <summary>
        /// Splits on ';' and drops empty parts, so "" yields an empty list.
        /// </summary>
        private static List<string> List(string addresses) => addresses.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>
        /// Expected en-US text for a message key; a null key stays null.
        /// </summary>
        private static string Text(string key) => key == null ? null : new EVTResourceManager().GetTranslatedText(key, "en-US");

        [Fact]
        public void ChecksSenderAndRecipientsAgainstTheClientsLists()
        {
            // TestConfig.Load edits the client XML before it is read; here it blacklists
            // blocked.example and turns hits into errors.
            ConfigurationObject config = TestConfig.Load(client =>
            {
                XElement blacklist = client.Element("Recipients").Element("Blacklist");
                blacklist.Add(new XElement("Domain", "blocked.example"));
                blacklist.SetAttributeValue("BlockError", "true");
            });
            var manager = new EmailValidationManager();

            FromSectionModel goodFrom = manager.CheckEmailAsync(Constants.translatedFrom, "me@example.com", config.FromDomains);
            FromSectionModel badFrom = manager.CheckEmailAsync(Constants.translatedFrom, "me@other.example", config.FromDomains);
            List<RecipientSectionModel> to = manager.CheckEmailAsync(Constants.translatedTo, List("x@blocked.example;partner@trusted.example;someone@elsewhere.example"),
                config.BlacklistsDomains, config.BlacklistDomainCheck, config.WhiteListDomains, config.BlacklistBlockError, config.FourEyeCheckFeatures.RecipientSection, config.WhiteListEmailIds);

            Assert.Equal((1, 0), (goodFrom.EmailCategory, goodFrom.Warnings.Count));
            Assert.Equal(new[] { "The sender domain is not valid." }, badFrom.Warnings);
            Assert.Equal(new[] { "The recipient domain is prohibited." }, to[0].Errors);
            // The display text is the translated To label followed by the address.
            Assert.Equal(("To: x@blocked.example", 2), (to[0].Displaytext, to[0].EmailCategory));
            Assert.Equal((1, 0), (to[1].EmailCategory, to[1].TotalErrorCount));
            Assert.Equal((0, 0), (to[2].EmailCategory, to[2].TotalErrorCount));
        }

        [Theory]
        [InlineData(false, false, false, "a@gmail.com", 2, "warning")]
        [InlineData(false, true, false, "a@GMAIL.com", 2, "error")]
        [InlineData(false, true, true, "a@gmail.com", 2, "override")]
        [InlineData(false, true, false, "a@example.com", 1, "none")]
        [InlineData(false, true, false, "Partner@trusted.example", 1, "none")]
        [InlineData(true, true, false, "a@elsewhere.example", 2, "error")]
        [InlineData(true, false, false, "a@elsewhere.example", 2, "warning")]
        [InlineData(true, true, true, "a@elsewhere.example", 2, "override")]
        [InlineData(true, true, false, "a@gmail.com", 0, "none")]
        [InlineData(false, true, false, "All Staff", 0, "list")]
        public void BlacklistWhitelistAndFourEyeRules(bool notCondition, bool blockError, bool fourEyeCheck, string address, int category, string found)
        {
            RecipientSectionModel item = new EmailValidationManager().CheckEmailAsync(Constants.translatedTo, List(address), List("gmail.com"), notCondition,
                List("example.com"), blockError, fourEyeCheck, List("partner@trusted.example")).Single();

            Assert.Equal(category, item.EmailCategory);
            Assert.Equal(found == "error" ? new[] { Constants.translatedProhibitedDomain } : new string[0], item.Errors);
            Assert.Equal(found == "override" ? new[] { Constants.translatedErrorWith4EyeCheckProhibitedDomain } : new string[0], item.OverrideErrors);
            Assert.Equal(found == "warning" ? new[] { Constants.translatedDomainIsInvalid } : found == "list" ? new[] { Constants.translatedWarningMessage } : new string[0], item.Warnings);
            Assert.Equal(found == "none" ? 0 : 1, item.TotalErrorCount);
            // Only an error disables the checkbox; warnings and override errors leave it on.
            Assert.Equal(found != "error", item.isCheckboxEnabled);
        }

        /// <summary>
        /// x.com and y.com make two domains, which exceeds an allowance of 1 but not of 2; "Y" and
        /// "y" count as one domain. BCC counts only when checkBcc is set, which switches to the BCC
        /// message keys.
        /// </summary>
        [Theory]
        [InlineData("a@x.com", "b@y.com", "", 1, false, false, false, "Warning_MultipleDomain", "warning")]
        [InlineData("a@x.com", "b@Y.com;c@y.com", "", 1, false, true, false, "Error_MultipleDomain", "error")]
        [InlineData("a@x.com", "b@y.com", "", 1, false, true, true, "Error_MultipleDomain", "override")]
        [InlineData("a@x.com", "b@y.com", "", 2, false, true, false, null, null)]
        [InlineData("a@x.com;b@x.com", "", "c@y.com", 1, false, false, false, null, null)]
        [InlineData("a@x.com;b@x.com", "", "c@y.com", 1, true, false, false, "Warning_MultipleDomainBCC", "warning")]
        [InlineData("a@x.com", "", "c@y.com", 1, true, true, false, "Error_MultipleDomainBCC", "error")]
        public void CountsTheDomainsOfTheRecipients(string to, string cc, string bcc, int allowed, bool checkBcc, bool asError, bool fourEyeCheck, string messageKey, string found)
        {
            RecipientSectionModel item = new EmailValidationManager().ValidateMultipleDomainRecepients("<p>Hello</p>", new RecipientSectionModel(), List(to), List(cc), List(bcc),
                asError, fourEyeCheck, allowed, checkBcc);

            // With no finding messageKey is null, so this array holds one null and is used only
            // when found matches.
            string[] message = { Text(messageKey) };
            Assert.Equal(found == "warning" ? message : new string[0], item.Warnings);
            Assert.Equal(found == "error" ? message : new string[0], item.Errors);
            Assert.Equal(found == "override" ? message : new string[0], item.OverrideErrors);
            Assert.Equal(found == null ? 0 : 1, item.TotalErrorCount);
        }

        [Fact]
        public void WarnsWhenThePreviousEmailOfTheThreadWentToSeveralDomains()
        {
            // The quoted header lists To and Cc across x.com, y.com and z.com; the current
            // recipients fit within five domains, so the only warning comes from the previous
            // email.
            string thread = "<p>Thanks</p>From: p@q.com\nTo: a@x.com; b@y.com\nCc: c@z.com\nSubject: offer";

            RecipientSectionModel item = new EmailValidationManager().ValidateMultipleDomainRecepients(thread, new RecipientSectionModel(), List("a@x.com"), List("b@y.com"), List(""),
                true, false, 5, false);

            Assert.Equal(new[] { Constants.translatedMultipleDomainPreviousEmailWarning }, item.Warnings);
        }

        [Fact]
        public void MergesTheMultipleDomainMessageIntoTheLastRecipientRow()
        {
            var first = new ValidationItem { Message = "first" };
            var last = new ValidationItem { Message = "prohibited" };
            var domains = new ValidationItem { Message = "several domains", TextColor = "Red" };

            // The domain message joins the last row: its Message becomes the multiple-errors text,
            // its colour is taken from the domain item, and OriginalText keeps both messages on
            // separate lines.
            List<ValidationItem> rows = new EmailValidationManager().ValidateRecepientSectionErrors(new List<ValidationItem> { first, last }, domains, true);

            Assert.Equal(("first", Constants.translatedMultipleErrors, "Red"), (rows[0].Message, rows[1].Message, rows[1].TextColor));
            Assert.Equal("prohibited" + Environment.NewLine + "several domains", rows[1].OriginalText);
            // A row with no message of its own simply takes the domain message.
            Assert.Equal("several domains", new EmailValidationManager().ValidateRecepientSectionErrors(new List<ValidationItem> { new ValidationItem() }, domains, true)[0].Message);
        }
    }
}
