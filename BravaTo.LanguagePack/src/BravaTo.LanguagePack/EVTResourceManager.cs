/*
 * Looks up localized strings in the assembly's embedded resource set for a culture name, and
 * switches the calling thread's culture and UI culture to that culture. Keys containing the
 * word-search marker are translated through one fixed resource key, and the text after the key's
 * last '(' is kept.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;

namespace BravaTo.LanguagePack
{
    public class EVTResourceManager
    {
        public string Culture { set; get; }

        public string GetTranslatedText(string key, string currentCulture)
        {
            CultureInfo cultureInfo = new CultureInfo(currentCulture);
            // These thread settings remain in effect after the method returns.
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            ResourceManager resourceManager = new ResourceManager("BravaTo.LanguagePack.TranslationResource.TranslateResource", typeof(EVTResourceManager).Assembly);
            return resourceManager.GetString(key, cultureInfo).ToString();
        }

        public string CheckRegexKey(string key, string languageCulture)
        {
            StringBuilder sb = new StringBuilder();
            List<string> splitStrings = new List<string>();
            if (key.Contains("Word Search-"))
            {
                splitStrings.AddRange(key.Split('(').ToList());
                sb.Append(GetTranslatedText("WarningMessage_WordSearch", languageCulture));
                // For the key "Word Search-(abc", the split yields "Word Search-" and "abc", so
                // the result is the translation followed by "-(abc". With no '(' in the key, the
                // whole key is appended.
                sb.Append("-(" + splitStrings.Last());
                return sb.ToString();
            }
            else
            {
                return GetTranslatedText(key, languageCulture);
            }
        }
    }
}
