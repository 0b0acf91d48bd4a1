/*
 * Checks an email's HTML body against the customer or group search rules through
 * IEmailValidationManager. BodyValidationResult first decides whether the check applies and
 * returns early for an empty body. Otherwise it calls ValidateEmailBody, which builds the Body
 * search rules and uses Createdoc to write the body to a per-request folder as HTML and convert it
 * to a .docx, whose path goes to the manager. The returned search results are copied into the API
 * model and split into Errors and Warnings, and PerformClear then deletes the folder that
 * Createdoc recorded in tempFilePath.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;
using SautinSoft.Document;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using SearchResults = BRAVATO.API.Models.SearchResults;

namespace BRAVATO.API.CoreFeatures
{
    public class BodyValidation : IBodyValidation
    {
        private IEmailValidationManager _emailValidationManager;
        /// <summary>
        /// Starts as APIFilePath plus \Body. Createdoc replaces it with the request folder, which
        /// is the folder PerformClear deletes.
        /// </summary>
        private string tempFilePath { get; set; }
        /// <summary>
        /// Set by ValidateEmailBody before Createdoc runs; Createdoc puts it into both the folder
        /// and file names.
        /// </summary>
        private string LoggedInUser { get; set; }

        public BodyValidation(IEmailValidationManager emailValidationManager)
        {
            _emailValidationManager = emailValidationManager;
            tempFilePath = System.Configuration.ConfigurationManager.AppSettings["APIFilePath"] + @"\Body";
        }

        /// <summary>
        /// Method which Validates the Body output as per the customer or group configuration
        /// </summary>
        /// <param name="appConfiguration">appConfiguration either represent the Customer or group level configuration</param>
        /// <param name="emailItems">emailItems object represents essential components: To, CC field, BCC field etc.</param>
        /// <returns></returns>
        public BodySectionModel ValidateEmailBody(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            // Any failure, including a failed rule build or manager call, is logged and yields
            // null. BodyValidationResult then leaves isBodyValid unset.
            try
            {
                LoggedInUser = emailItems.LoggedInUser;
                Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration appConfig = new Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration(false, true, new XMLParser(emailItems.ClientId));
                SearchValidator searchValidator = new SearchValidator();
                // Without both search flags, an empty SearchValidator is passed.
                if (appConfiguration.TextSearchEnabled && appConfiguration.BodySearchEnabled)
                {
                    searchValidator = appConfig.BuildSearchFeatures(appConfiguration.clienNode, "Body", (emailItems.Recipient.From), emailItems.Recipient.To, emailItems.Recipient.CC, emailItems.Recipient.BCC);
                }
                XDocument xdoc = null;
                List<String> allRecipient = new List<string>();
                EVTResourceManager evtResourceManager = new EVTResourceManager();
                string tenantId = "";

                // Recipients are joined in To, BCC, CC order, and duplicates are kept.
                allRecipient = emailItems.Recipient.To.ToList().Concat(emailItems.Recipient.BCC.ToList()).Concat(emailItems.Recipient.CC).ToList();
                // Createdoc is evaluated first and creates the temp folder and the .docx. The raw
                // body string is passed as well, with HTML given as its format.
                return _emailValidationManager.ValidateEmailBody(Createdoc(emailItems.Body.Body),
                    "HTML",
                    emailItems.Body.Body,/*bodyString*/
                    searchValidator,
                    appConfiguration.TextSearchEnabled,
                    appConfiguration.PrecheckDetailsBody,
                    allRecipient,
                    tenantId,
                    appConfiguration.BodyBypassViewDetails,
                   languageCulture: "en-US",
                   resourceManager: evtResourceManager,
                   catalogFileData: xdoc);
            }
            catch (Exception e)
            {
                Logger.WriteToErrLog(e, "ValidateEmailBody");
                return null;
            }
        }

        /// <summary>
        /// Asynchronous method which returns after validating the Body output
        /// </summary>
        /// <param name="appConfiguration">appConfiguration either represent the Customer or group level configuration</param>
        /// <param name="emailItems">emailItems object represents essential components: To, CC field, BCC field etc.</param>
        /// <returns></returns>
        public Task<BodySectionValidationResultModel> BodyValidationResult(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            try
            {
                // The body is checked only when bypass is off and both text search and body search
                // are on. Otherwise null is returned.
                if (appConfiguration.CheckByPassBodyContent == false && appConfiguration.TextSearchEnabled && appConfiguration.BodySearchEnabled)
                {

                    // A missing, null or whitespace-only body is reported valid without
                    // validation. No temp folder is created in that case, so nothing needs
                    // clearing.
                    if (emailItems.Body == null || emailItems.Body.Body == null || emailItems.Body.Body.Trim() == "")
                    {
                        var bodySectionValidationRes2 = new BodySectionValidationResultModel();
                        bodySectionValidationRes2.EmailBody = emailItems.Body?.Body;
                        bodySectionValidationRes2.isBodyValid = true;

                        return Task.FromResult(bodySectionValidationRes2);
                    }

                    var bodySectionValidationRes = new BodySectionValidationResultModel();
                    // searchResults is left out of the property copy because it is rebuilt below
                    // from the manager's results.
                    var except = new List<string>() { "searchResults" };

                    var bodySectionValidation = ValidateEmailBody(appConfiguration, emailItems);

                    (bodySectionValidation).CopyProperties(bodySectionValidationRes, except);

                    List<SearchResults> searchRes = new List<SearchResults>();
                    if (bodySectionValidation != null)
                    {
                        if (bodySectionValidation.searchResults != null)
                        {
                            // Every search result is kept. Its ErrorString goes to Errors when
                            // isError is set, otherwise to Warnings.
                            foreach (var bSeRes in bodySectionValidation.searchResults)
                            {
                                var searchRss = new SearchResults();
                                bSeRes.CopyProperties(searchRss, null);
                                if (searchRss.isError)
                                {
                                    bodySectionValidationRes.Errors.Add(searchRss.ErrorString);
                                }
                                else
                                {
                                    bodySectionValidationRes.Warnings.Add(searchRss.ErrorString);
                                }

                                searchRes.Add(searchRss);
                            }
                        }

                        bodySectionValidationRes.searchResults = searchRes;

                        // isBodyValid is true only when both lists are empty, and it is decided
                        // only when validation returned a model.
                        if (bodySectionValidationRes.Warnings.Count == 0 && bodySectionValidationRes.Errors.Count == 0)
                        {
                            bodySectionValidationRes.isBodyValid = true;
                        }
                        else
                        {
                            bodySectionValidationRes.isBodyValid = false;
                        }
                    }
                    bodySectionValidationRes.EmailBody = emailItems.Body.Body;
                    // Deletes the folder that Createdoc recorded in tempFilePath.
                    PerformClear();
                    return Task.FromResult(bodySectionValidationRes);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "BodyValidationResult");
                return null;
            }

        }

        /// <summary>
        /// Method which Creates the doc of the requested email body content and returns the path
        /// </summary>
        /// <param name="body">body represents the body content parameter</param>
        /// <returns></returns>

        private string Createdoc(string body)
        {
            // Unless the body both starts with <html> and ends with </html>, compared exactly, its
            // html and body tags are removed and it is wrapped anew. For example, <p>Hi</p>
            // becomes <html><body><div><p>Hi</p></div></body></html>.
            if (!body.StartsWith("<html>") || !body.EndsWith("</html>"))
            {
                body = body.Replace("<html>", "").Replace("</html>", "").Replace("<body>", "").Replace("</body>", "");
                body = "<html><body><div>" + body + "</div></body></html>";
            }

            try
            {
                // The folder name is tempFilePath followed directly by the user name and a
                // yyyyMMddHHmmssffff stamp, such as Bodyu1 plus the stamp under APIFilePath.
                // Because the user name is included, the path must resolve inside APIFilePath, or
                // ArgumentException is thrown and logged.
                var folderPath = tempFilePath + LoggedInUser + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                if (!IsUnderFolder(folderPath, System.Configuration.ConfigurationManager.AppSettings["APIFilePath"]))
                {
                    throw new ArgumentException("The body folder lies outside the configured file path.");
                }
                // Recorded here so that PerformClear deletes this folder.
                tempFilePath = folderPath;

                if (!Directory.Exists(tempFilePath))
                {
                    Directory.CreateDirectory(tempFilePath);
                }

                // The .docx and .html files share one base name with a fresh stamp. The .html path
                // is made by replacing docx in the .docx path.
                string removepath = tempFilePath + "\\" + LoggedInUser + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".docx";
                string path = removepath.Replace("docx", "html");
                File.WriteAllText(path, body);
                // SautinSoft DocumentCore loads the HTML file and saves it as the .docx, and that
                // .docx path is returned. On failure the error is logged and an empty string is
                // returned.
                DocumentCore dc = DocumentCore.Load(path);
                dc.Save(removepath);
                return removepath;
            }
            catch (Exception e)
            {
                Logger.WriteToErrLog(e, "Createdoc");
                return "";
            }
        }

        /// <summary>
        /// Returns true only when path resolves strictly below folder, ignoring case. With folder
        /// C:\data, C:\data\Bodyu1 passes, while C:\data2\x and C:\data itself fail.
        /// </summary>
        private static bool IsUnderFolder(string path, string folder)
        {
            var root = Path.GetFullPath(folder + @"\");
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            var full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && full.Length > root.Length;
        }

        /// <summary>
        /// A method which deletes all the intermediate files stored/saved in the path
        /// </summary>
        private void PerformClear()
        {
            // Does nothing if the folder is missing. Attributes are reset to Normal before the
            // recursive delete, which fails on read-only files. Errors are logged and swallowed,
            // so cleanup never fails the request.
            if (Directory.Exists(tempFilePath))
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(tempFilePath);
                    di.Attributes = FileAttributes.Normal;
                    foreach (FileInfo info in di.GetFiles("*", SearchOption.AllDirectories))
                    {
                        info.Attributes = FileAttributes.Normal;
                    }
                    di.Delete(true);
                }
                catch (Exception e)
                {
                    Logger.WriteToErrLog(e, "PerformClear");

                }
            }
        }
    }
}
