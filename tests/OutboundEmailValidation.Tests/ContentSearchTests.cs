/*
 * Checks the subject and body searches of EmailValidationManager with rules taken from the sample
 * client XML. It covers word rules and their matching options, regex rules with names, match
 * counts, ignore lists and surrounding text, and the company-name precheck. Rules are cloned from
 * the sample's first Word or Regex element and edited. They are added to a TextSearch section
 * before TestConfig loads the configuration. The resulting SearchValidator and precheck lists are
 * passed to the validate methods. The asserted message texts are the en-US translations set in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BRAVATO.ConfigurationManager.Entities;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Xunit;
using Constants = Ralvibex.OutboundEmailValidation.BL.Entities.Constants;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Job 5: the configured words and regexes in the subject and the HTML body, and the company-name precheck.</summary>
    public class ContentSearchTests
    {
        /// <summary>
        /// The only To recipient. The Ignore="to" rule and the same-domain body check compare
        /// against it.
        /// </summary>
        private static readonly List<string> To = new List<string> { "a@client.example" };

        public ContentSearchTests()
        {
            // xUnit creates an instance per test, so the translations are set before every test;
            // the ErrorString assertions depend on them.
            Constants.setTranslationForConstants(new EVTResourceManager(), "en-US");
        }

        /// <summary>
        /// Loaded once per class from the output folder. Rule copies from it, so the shared sample
        /// itself is never edited.
        /// </summary>
        private static readonly XElement Sample = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExampleClient.xml")).Root;

        /// <summary>A copy of the sample's Word or Regex rule with another text and the given attributes changed (name, value, ...).</summary>
        private static XElement Rule(string kind, string text, params object[] attributes)
        {
            // Copying keeps the sample rule's other attributes as defaults. First() throws if the
            // sample has no element of that kind.
            var rule = new XElement(Sample.Descendants(kind).First()) { Value = text };
            // Attributes come as name and value pairs. A bool value is written as "true" or
            // "false".
            for (int i = 0; i < attributes.Length; i += 2)
            {
                rule.SetAttributeValue((string)attributes[i], attributes[i + 1]);
            }
            return rule;
        }

        /// <summary>The client's configuration with the given section rules and subject precheck, loaded as the API loads it.</summary>
        private static (ConfigurationObject, SearchValidator) Load(string section, string precheckMode = null, params XElement[] rules)
        {
            ConfigurationObject config = TestConfig.Load(client =>
            {
                // A null rule, which the precheck theory passes, is skipped by Add.
                client.Element("TextSearch").Element(section).Add(rules);
                if (precheckMode != null)
                {
                    // The company-name prompt feature is added together with an enabled subject
                    // precheck in the given mode.
                    client.Element("Features").Add(new XElement("CompanyNameInputPrompt", new XAttribute("LabelText", "Company"), new XAttribute("TextBoxLabel", "Name"), new XAttribute("InformationText", "")));
                    XElement subject = client.Element("Precheck").Element("Subject");
                    subject.SetAttributeValue("Enabled", "True");
                    subject.Add(new XElement("PrecheckCategory", new XAttribute("Mode", precheckMode), "CompanyNameCheck"));
                }
            });
            return (config, TestConfig.SearchRules(config, section, "me@example.com", To));
        }

        private static SubjectSectionModel Subject(string subject, XElement rule, string precheckMode = null, string companyName = null)
        {
            (ConfigurationObject config, SearchValidator search) = Load("Subject", precheckMode, rule);
            // The company name is null unless a precheck test passes one.
            return new EmailValidationManager().ValidateEmailSubject(subject, search, config.TextSearchEnabled, config.PrecheckDetailsSubject, companyName, "en-US", new EVTResourceManager(), To);
        }

        private static BodySectionModel Body(string html, params XElement[] rules)
        {
            (ConfigurationObject config, SearchValidator search) = Load("Body", null, rules);
            // The HTML is passed as both body arguments, with format "HTML" and company name
            // "Acme".
            return new EmailValidationManager().ValidateEmailBody(html, "HTML", html, search, config.TextSearchEnabled, config.PrecheckDetailsBody, To, "Acme", config.BodyBypassViewDetails, "en-US", new EVTResourceManager());
        }

        [Fact]
        public void FindsTheConfiguredWordsAndRegexesInTheSubject()
        {
            SubjectSectionModel section = Subject("CONFIDENTIAL: the ProjectX plan", Rule("Regex", @"project\w", "Name", "Project code"));

            // The key comes from the sample's own word rule. The subject has one hit, so there is
            // one match and it is a warning.
            SearchResults word = section.searchResults.Single(result => result.Key == "Word Search- (confidential)");
            Assert.Equal(("CONFIDENTIAL", false), (word.Matches.Single(), word.isError));
            Assert.Equal("The subject may contain sensitive content. Found 1 Occurrences of Word Search-(confidential)", word.ErrorString);
            Assert.Equal(new[] { "ProjectX" }, section.searchResults.Single(result => result.Key == "Project code").Matches);
            // One warning for each rule that hit: the word rule and the regex.
            Assert.Equal(2, section.LogEntity.WarningList.Count);
            Assert.Empty(Subject("An ordinary subject", Rule("Regex", @"project\w", "Name", "Project code")).searchResults);
        }

        [Fact]
        public void FindsTheConfiguredRegexesInAnHtmlBodyAsErrorsOrWarnings()
        {
            BodySectionModel section = Body("<html><body><p>Pay to <b>DE89370400440532013000</b> today.</p><p>Ref AB-123</p></body></html>", Rule("Regex", @"AB-\d+", "Name", "Reference", "ValidateAsError", true));

            SearchResults iban = section.searchResults.Single(result => result.Key == "IBAN");
            // isError false means the sample's IBAN rule reports a warning. The Reference rule,
            // marked ValidateAsError, lands in ErrorList instead.
            Assert.Equal((false, "DE89370400440532013000"), (iban.isError, iban.Matches.Single()));
            Assert.Equal("The email body may contain sensitive content. Found 1 Occurrences of IBAN", iban.ErrorString);
            SearchResults reference = section.searchResults.Single(result => result.Key == "Reference");
            Assert.True(reference.isError);
            // The error entry pairs the BodySearchError code with the translated prefix and the
            // result's own ErrorString.
            Assert.Equal(new KeyValuePair<int, string>((int)ErrorCodeEnum.BodySearchError, "The email body contains restricted content.:- " + reference.ErrorString), section.LogEntity.ErrorList.Single());
        }

        /// <summary>
        /// Traced cases: whole word without case finds SECRET in "Top SECRET plan", and with
        /// MatchCase it finds nothing. StartsWith turns "secret" into the whole word "Secretary",
        /// EndsWith with "tary" yields "secretary", and both together with "ab" yield "abcab". The
        /// C++ row shows regex characters in the word are taken literally.
        /// </summary>
        [Theory]
        [InlineData(false, true, false, false, "secret", "Top SECRET plan", "SECRET")]
        [InlineData(true, true, false, false, "secret", "Top SECRET plan", null)]
        [InlineData(false, true, false, false, "secret", "A secretary", null)]
        [InlineData(false, false, true, false, "secret", "A Secretary", "Secretary")]
        [InlineData(true, false, true, false, "secret", "A Secretary", null)]
        [InlineData(false, false, false, true, "tary", "A secretary", "secretary")]
        [InlineData(false, false, true, true, "ab", "an abcab", "abcab")]
        [InlineData(false, true, false, false, "C++ guide", "Read the C++ guide", "C++ guide")]
        public void BuildsTheWordRegexFromMatchCaseWholeWordStartsAndEndsWith(bool matchCase, bool wholeWord, bool startsWith, bool endsWith, string word, string subject, string match)
        {
            SubjectSectionModel section = Subject(subject, Rule("Word", word, "MatchCase", matchCase, "MatchWholeWord", wholeWord, "StartsWith", startsWith, "EndsWith", endsWith));

            // Only results whose key contains the word in parentheses are counted, so the sample's
            // own word rule cannot interfere.
            Assert.Equal(match == null ? new string[0] : new[] { match }, section.searchResults.Where(r => r.Key.Contains("(" + word + ")")).SelectMany(r => r.Matches));
        }

        [Fact]
        public void IgnoresTheRecipientsOfTheIgnoreListAndShowsSurroundingText()
        {
            // Ignore="to" drops addresses of the To list. SurroundedCount 2 asks for two words on
            // each side of the hit.
            BodySectionModel section = Body("<p>Write to a@client.example or b@other.example.</p><p>We keep the secret plan here now.</p>",
                Rule("Regex", @"[\w.]+@[\w.]+\w", "Name", "Address", "Ignore", "to"), Rule("Word", "secret", "SurroundedText", true, "SurroundedCount", 2));

            Assert.Equal(new[] { "b@other.example" }, section.searchResults.Single(r => r.Key == "Address").Matches);
            Assert.Equal(new[] { "keep the secret plan here" }, section.searchResults.Single(r => r.Key.Contains("(secret)")).Matches);
        }

        [Theory]
        [InlineData("<p>1234 5678</p>", 0)]
        [InlineData("<p>1234 5678 9012</p>", 3)]
        public void ARegexHitsOnlyWhenItMatchesMatchCountTimes(string html, int found)
        {
            // MatchCount 3: two groups of four digits give no result, and three give all three
            // matches.
            BodySectionModel section = Body(html, Rule("Regex", @"\d{4}", "Name", "Numbers", "MatchCount", 3));

            // searchResults may be null when nothing hits, hence the null-conditional and the
            // fallback to 0.
            Assert.Equal(found, section.searchResults?.SingleOrDefault(r => r.Key == "Numbers")?.Matches.Count ?? 0);
        }

        [Theory]
        [InlineData("Required", "Offer for ACME Ltd", true)]
        [InlineData("Required", "Offer for you", false)]
        [InlineData("NotRequired", "Offer for Acme", false)]
        public void TheCompanyNamePrecheckFindsTheCompanyInTheSubject(string mode, string subject, bool found)
        {
            // No text rule is added. In Required mode the match ignores case ("ACME" for "Acme"),
            // and NotRequired reports false even when the name is present.
            SubjectSectionModel section = Subject(subject, null, mode, "Acme");

            Assert.Equal(found, section.ContainsCompanyName);
        }

        [Fact]
        public void TheCompanyNamePrecheckOfTheBodyRunsWithoutTextSearch()
        {
            // The precheck list is built by hand, with an empty SearchValidator and text search
            // off.
            var precheck = new List<PrecheckDetails> { new PrecheckDetails { Category = "CompanyNameCheck", mode = "Required" } };
            BodySectionModel section = new EmailValidationManager().ValidateEmailBody("<p>Offer for Acme</p>", "HTML", "<p>Offer for Acme</p>", new SearchValidator(), false, precheck, To, "Acme",
                new BypassViewDetails(), "en-US", new EVTResourceManager());

            Assert.True(section.ContainsCompanyName);
        }

        [Fact]
        public void TheBodySearchFlagsTheCompanyNameAndAddressesInTheRecipientsDomain()
        {
            BodySectionModel section = Body("<p>Dear Acme team, please copy c@client.example.</p>");

            Assert.Equal((true, true, false), (section.ContainsCompanyName, section.ContainsSameDomainEmailAddresses, section.ContainsRecipientEmailAddresses));
        }
    }
}
