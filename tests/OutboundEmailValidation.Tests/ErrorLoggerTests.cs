/*
 * Checks that ErrorLogger writes an exception to the Windows Application event log as an Error
 * entry whose message carries a "MisdirectedEmail - " prefix.
 */
using System;
using System.Diagnostics;
using System.Linq;
using BravaTo.EventLogger;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    public class ErrorLoggerTests
    {
        [Fact]
        public void LogsAnExceptionToTheApplicationEventLog()
        {
            // A fresh GUID makes the message unique, so the lookup below cannot match an entry
            // left by an earlier run.
            string message = "boom " + Guid.NewGuid();

            new ErrorLogger().LogException(new InvalidOperationException(message));

            using (var log = new EventLog("Application"))
            {
                EventLogEntry entry = log.Entries.Cast<EventLogEntry>().Last(e => e.Message.Contains(message));
                Assert.Equal("MisdirectedEmail - " + message, entry.Message);
                Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            }
        }
    }
}
