/*
 * Checks the review time that EmailValidationManager.CalculateEmailItemTime builds from a client's
 * ReviewTimer settings. Each test loads a configuration with fixed per-item times, calls the
 * method with the same item arguments, and compares the returned times.
 */
using System.Xml.Linq;
using BRAVATO.ConfigurationManager.Entities;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Job 7: an email's review time from the client's per-item times.</summary>
    public class ReviewTimeTests
    {
        /// <summary>
        /// Replaces the sample client's ReviewTimer element with fixed numbers, so each expected
        /// time below can be traced to one configured value. Only the two flags and the upper
        /// threshold vary between tests.
        /// </summary>
        private static ConfigurationObject Load(string required, string threshold, int upperThreshold)
        {
            return TestConfig.Load(client => client.Element("ReviewTimer").ReplaceWith(new XElement("ReviewTimer",
                new XAttribute("IsReviewTimerRequired", required), new XAttribute("IsEnableReviewThreshold", threshold),
                new XElement("FromAddressRequiredTime", 2), new XElement("RecipientRequiredTime", 3), new XElement("EmailBodyRequiredTime", 10),
                new XElement("SubjectRequiredTime", 4), new XElement("AttachmentRequiredTime", 5), new XElement("GraphicsRequiredTime", 6),
                new XElement("LargeAttachmentRequiredTime", 20), new XElement("NavigationFinalapproval", 1), new XElement("AttachmentTimerSizeThreshhold", 1024),
                new XElement("ButtonDisplayTime", 7), new XElement("PenaltyTime", 8), new XElement("ErrorReviewThreshold", 9), new XElement("WarningReviewThreshold", 11),
                new XElement("ExpectedReviewUpperThreshold", upperThreshold), new XElement("LinkURL", "https://learning.example/review"))));
        }

        [Fact]
        public void CalculatesTheReviewTimeOfAnEmailFromTheConfiguredTimesAndItsCounts()
        {
            ConfigurationObject config = Load("Y", "N", 0);

            ReviewTimeDetail time = new EmailValidationManager().CalculateEmailItemTime(3, 2, 1, 2, false, true, config);

            // Recipient 9 is three times its configured 3. Body is 0 even though its configured
            // time is 10.
            Assert.Equal((2, 9, 4, 0), (time.FromAddressRequiredTime, time.RecipientRequiredTime, time.SubjectRequiredTime, time.BodyRequiredTime));
            // Attachment 10 and graphics 12 are twice their configured 5 and 6. Data privacy 1
            // matches NavigationFinalapproval.
            Assert.Equal((10, 20, 12, 1), (time.AttachmentRequiredTime, time.LargeAttachmentRequiredTime, time.GraphicsRequiredTime, time.DataPrivacyRequiredTime));
            Assert.Equal((7, 8, 9, 11, "https://learning.example/review"), (time.ButtonDisplayTime, time.PenaltyTime, time.ErrorReviewThreshold, time.WarningReviewThreshold, time.LinkURL));
        }

        /// <summary>
        /// The item times of the first test add up to 2+9+4+0+10+20+12+1 = 58. A cap of 100 leaves
        /// that 58 unchanged, a cap of 29 halves it to 29, and "N" gives 0.
        /// </summary>
        [Theory]
        [InlineData("Y", "Y", 29, 29)]
        [InlineData("Y", "Y", 100, 58)]
        [InlineData("N", "N", 0, 0)]
        public void ScalesTheTimeDownToTheUpperThresholdOrGivesNoneWhenNoTimerIsRequired(string required, string threshold, int upperThreshold, double total)
        {
            ReviewTimeDetail time = new EmailValidationManager().CalculateEmailItemTime(3, 2, 1, 2, false, true, Load(required, threshold, upperThreshold));

            // The sum is compared to six decimal places, since scaled item times can be
            // fractional.
            Assert.Equal(total, time.FromAddressRequiredTime + time.RecipientRequiredTime + time.SubjectRequiredTime + time.BodyRequiredTime
                + time.AttachmentRequiredTime + time.LargeAttachmentRequiredTime + time.GraphicsRequiredTime + time.DataPrivacyRequiredTime, 6);
        }
    }
}
