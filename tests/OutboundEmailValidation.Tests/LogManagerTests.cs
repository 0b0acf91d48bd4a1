/*
 * Tests the LogManager singleton, which formats a validation session into lines of #- and
 * $-prefixed fields. LogInitialValidation appends its summary to the StringBuilder passed by ref.
 * The session events are expected in the agent's daily text log under local application data.
 * Tests that read that file put a GUID in the agent name, so the file holds only their own lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    public class LogManagerTests
    {
        /// <summary>
        /// Rebuilds the expected per-agent file name, EVT_&lt;agent&gt;_&lt;UTC yyyyMMdd&gt;.log,
        /// under LocalApplicationData\OutboundEmailValidation\Logs.
        /// </summary>
        private static string AgentLog(string agent)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation", "Logs", "EVT_" + agent + "_" + DateTime.UtcNow.ToString("yyyyMMdd") + ".log");
        }

        /// <summary>
        /// Two recipients, only the second found in the catalog; DefaultRecipientvalue is the mask
        /// written in place of domains when they are not captured, as the theory below shows.
        /// </summary>
        private static LogItem Item(string captureRecipientDomain)
        {
            return new LogItem
            {
                RecipientList = new List<RecipientLogItem> { new RecipientLogItem { Domain = "example.com" }, new RecipientLogItem { Domain = "contoso.com", IsRecipientFoundInCatalog = true } },
                AttachmentList = new List<AttachmentLogItem>(),
                SubjectLogItem = new SubjectLogItem(),
                BodyLogItem = new BodyLogItem(),
                IsCaptureRecipientDomain = captureRecipientDomain,
                DefaultRecipientvalue = "XXXX",
                ActualTimeSpent = "00:00:12",
            };
        }

        [Fact]
        public void ValidationSessionIsWrittenToTheAgentsTextLog()
        {
            string agent = "agent" + Guid.NewGuid().ToString("N");
            ILogManager logManager = LogManager.Instance;
            var summary = new StringBuilder();

            // The calls follow one session in order, from its start event to its cancel-send.
            logManager.LogStartValidationEvent("mail-1", "Acme", "2.1", agent + "@example.com", false, "");
            logManager.LogInitialValidation(Item("Y"), agent + "@example.com", false, ref summary);
            logManager.LogUserValidation(true, "Subject", agent + "@example.com", true);
            logManager.FourEyeCheckLog("Body", "boss@example.com", true, agent + "@example.com", false, "");
            // After this last call, the file is expected to hold the Sent status, the item's time
            // spent of 00:00:12 and the end banner.
            logManager.LogCancelSend(false, "mail-1", agent + "@example.com", Item("Y"));

            // The summary counts both recipients, whether or not they were found in the catalog.
            Assert.Contains("##Total number of recipients:2", summary.ToString());
            string log = File.ReadAllText(AgentLog(agent));
            Assert.Contains("******* EVT-[mail-1]- Start *******", log);
            Assert.Contains("#Client Account Name:Acme", log);
            Assert.Contains("#Subject was confirmed by agent", log);
            Assert.Contains("$FourEyeCheckApprover:boss@example.com", log);
            Assert.Contains("#Email Status: Sent", log);
            Assert.Contains("#ActualTimeSpent:00:00:12", log);
            Assert.Contains("***** EVT-[mail-1]- End *****", log);
        }

        /// <summary>
        /// With capture "Y" the real domains are joined with ';'; with "N" the XXXX mask replaces
        /// both the domain list and each recipient's domain.
        /// </summary>
        [Theory]
        [InlineData("Y", "#RecipientDomain:example.com;contoso.com", "$Recipient2 Recipient Domain:contoso.com")]
        [InlineData("N", "#RecipientDomain:XXXX", "$Recipient2 Recipient Domain:XXXX")]
        public void SummaryNamesRecipientDomainsOnlyWhenTheyAreCaptured(string capture, string domains, string secondRecipient)
        {
            var summary = new StringBuilder();

            LogManager.Instance.LogInitialValidation(Item(capture), "agent@example.com", false, ref summary);

            // Matching the trailing NewLine shows that each field ends its own line.
            Assert.Contains(domains + Environment.NewLine, summary.ToString());
            Assert.Contains(secondRecipient + Environment.NewLine, summary.ToString());
        }

        /// <summary>
        /// Each section's filled list line must be followed directly by the next field, which reads
        /// None when its list is empty, so a missing line break fails the match.
        /// </summary>
        [Fact]
        public void EachSectionResultEndsItsLine()
        {
            LogItem item = Item("N");
            item.SubjectLogItem.WarningList.Add("subject warning");
            item.BodyLogItem.ErrorList.Add("body error");
            item.NoOfAttachments = 1;
            // Attachment rows are numbered from 1, so this one is logged as Attachment1.
            item.AttachmentList.Add(new AttachmentLogItem { Type = "pdf" });
            item.AttachmentList[0].SuccessList.Add("scanned");
            var summary = new StringBuilder();

            LogManager.Instance.LogInitialValidation(item, "agent@example.com", false, ref summary);

            Assert.Contains("$SubjectValidation Warnings:subject warning" + Environment.NewLine + "$SubjectValidation Errors:None", summary.ToString());
            Assert.Contains("$BodyValidation Errors:body error" + Environment.NewLine + "$BodyValidation FourEyeCheck:None", summary.ToString());
            Assert.Contains("$Attachment1 Success:scanned" + Environment.NewLine + "$Attachment1 Warnings:None", summary.ToString());
        }

        [Fact]
        public void BypassedEmailLogsWhichValidationsWereBypassed()
        {
            string agent = "agent" + Guid.NewGuid().ToString("N");
            // The summary arrives pre-filled; in bypass mode its text is expected in the agent's
            // file, together with Y or N for each bypass flag.
            var summary = new StringBuilder("##ValidationCheckInvoked:N" + Environment.NewLine);

            LogManager.Instance.LogInitialValidation(new LogItem { ByPassEVTSubject = true }, agent + "@example.com", true, ref summary);

            string log = File.ReadAllText(AgentLog(agent));
            Assert.Contains("##ValidationCheckInvoked:N", log);
            Assert.Contains("#ByPassEVTSubject:Y", log);
            Assert.Contains("#ByPassEVTBody:N", log);
        }
    }
}
