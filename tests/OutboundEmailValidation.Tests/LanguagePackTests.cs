/*
 * Tests the language-pack lookup: a key translates for en-US and falls back to English for de-DE,
 * which has no resources.
 */
using BravaTo.LanguagePack;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    public class LanguagePackTests
    {
        [Fact]
        public void TranslatesAKeyAndFallsBackToEnglishForACultureWithoutResources()
        {
            var resources = new EVTResourceManager();

            Assert.Equal("To: ", resources.GetTranslatedText("Label_To", "en-US"));
            Assert.Equal("To: ", resources.GetTranslatedText("Label_To", "de-DE"));
        }

        [Fact]
        public void CheckRegexKeyTranslatesWordSearchKeysAndPlainKeys()
        {
            var resources = new EVTResourceManager();

            // Word Search keys keep their term but lose the space after the dash; plain keys
            // translate normally.
            Assert.Equal("Word Search-(secret)", resources.CheckRegexKey("Word Search- (secret)", "en-US"));
            Assert.Equal(resources.GetTranslatedText("Label_From", "en-US"), resources.CheckRegexKey("Label_From", "en-US"));
        }
    }
}
