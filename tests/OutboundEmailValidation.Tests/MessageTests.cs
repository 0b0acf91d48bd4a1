/*
 * Tests error codes mapped to text in the set culture, the bound display text of a validation
 * item, and the configuration reader's daily error log. Culture and LogPath are global, so tests
 * that change them put them back in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BravaTo.LanguagePack;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Job 8: error codes to messages in the user's culture, and the configuration reader's error log.</summary>
    public class MessageTests
    {
        /// <summary>
        /// The de-DE row expects English because that culture has no resources; both
        /// distribution-list codes share one message.
        /// </summary>
        [Theory]
        [InlineData("en-US", ErrorCodeEnum.ProhibitedDomainErrorCode, "The recipient domain is prohibited.")]
        [InlineData("en-US", ErrorCodeEnum.MultipleDomainWarningCodeBCC, "The To, CC and BCC recipients belong to more than one domain.")]
        [InlineData("de-DE", ErrorCodeEnum.SubjectSearchError, "The subject contains restricted content.")]
        [InlineData("en-US", ErrorCodeEnum.WarningDistributionList, "The recipients include a distribution list. Please check its members.")]
        [InlineData("en-US", ErrorCodeEnum.FourEyeCheckDistributionList, "The recipients include a distribution list. Please check its members.")]
        public void MapsErrorCodesToTheTranslatedMessagesFallingBackToEnglish(string culture, ErrorCodeEnum code, string message)
        {
            // Both thread cultures are saved around the translation call so that a de-DE row
            // cannot leak into later tests.
            CultureInfo before = CultureInfo.CurrentCulture, beforeUI = CultureInfo.CurrentUICulture;
            try
            {
                Constants.setTranslationForConstants(new EVTResourceManager(), culture);

                Assert.Equal(message, MessageManager.Instance.GetErrorWarningKeyValue(code));
                // A subject of a single space is expected to display as "(No subject)".
                Assert.Equal("(No subject)", new EmailValidationManager().ValidateEmailSubject(" ", null, false, null, null, culture, new EVTResourceManager()).Displaytext);
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
                CultureInfo.CurrentUICulture = beforeUI;
            }
        }

        [Fact]
        public void ChangingTheDisplayTextNotifiesItsBinding()
        {
            var item = new ValidationItem();
            var changed = new List<string>();
            item.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            item.Displaytext = "Please review the subject.";

            // Exactly one PropertyChanged, naming Displaytext, is expected.
            Assert.Equal(new[] { nameof(ValidationItem.Displaytext) }, changed);
        }

        [Fact]
        public void WritesAnErrorIntoTheDaysLogFileUnderLogPath()
        {
            // The trailing separator matters because the expected path is built by plain
            // concatenation: LogPath, then EVTAPILog, the local date as dd-MM-yy and .txt.
            string folder = TestSettings.NewFolder() + Path.DirectorySeparatorChar;
            TestSettings.Set("LogPath", folder);
            try
            {
                BRAVATO.ConfigurationManager.Logger.WriteToErrLog(new InvalidOperationException("config broken"), "BuildConfigurationObject");
            }
            finally
            {
                TestSettings.Set("LogPath", "/tmp/evt-tests/errlog/");
            }

            string log = File.ReadAllText(folder + "EVTAPILog" + DateTime.Today.ToString("dd-MM-yy") + ".txt");
            Assert.Contains("BuildConfigurationObject", log);
            Assert.Contains("System.InvalidOperationException: config broken", log);
        }
    }
}
