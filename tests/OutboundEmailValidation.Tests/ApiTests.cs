/*
 * Runs end-to-end checks against the web API over HTTP, with ApiFixture owning the server's
 * lifetime and the shared HttpClient. The fixture is built once for the test class through
 * IClassFixture. It probes the Swagger document and, when nothing answers, starts the API through
 * run.sh with the port; it remembers that, so Dispose stops only a server it started. Tests go
 * through Post, which fetches a fresh bearer token per call unless told not to, and read replies
 * with Json. Rows the API writes to the audit database are read back through AuditRow, using the
 * connection string and settings of the API's own Web.config.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Linq;
using BRAVATO.API.Providers;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    /// <summary>
    /// The web API as BRAVATO.API/run.sh serves it (on $API_PORT, else 8080): started by run.sh unless it already
    /// answers, and then stopped at the end.
    /// </summary>
    public class ApiFixture : IDisposable
    {
        /// <summary>
        /// Walks up from the test binaries' folder to the one holding the solution file, so paths
        /// into the API project don't depend on where the runner builds to.
        /// </summary>
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// Ends in '/' so callers can append relative paths such as "api/EmailValidation"; API_PORT
        /// overrides the default port 8080.
        /// </summary>
        public readonly string BaseUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("API_PORT") ?? "8080") + "/";
        /// <summary>
        /// One client serves every request of the fixture, and any single request may run for up to
        /// five minutes before it times out.
        /// </summary>
        public readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
        /// <summary>
        /// The API's own configuration is read here, so the tests use the same client id, key and
        /// database as the server.
        /// </summary>
        public readonly XDocument WebConfig = XDocument.Load(Path.Combine(Root, "BRAVATO.API", "Web.config"));
        /// <summary>
        /// True only when this fixture launched the server, which decides whether Dispose stops it.
        /// </summary>
        private readonly bool started;

        public ApiFixture()
        {
            // An API that already listens on the port is reused and left running afterwards.
            if (!Answers())
            {
                RunScript(BaseUrl.TrimEnd('/').Split(':').Last());
                started = true;
            }
        }

        /// <summary>
        /// Returns the value of the appSettings entry whose key matches exactly; a missing key
        /// makes First throw InvalidOperationException.
        /// </summary>
        public string Setting(string key) =>
            WebConfig.Root.Element("appSettings").Elements("add").First(e => (string)e.Attribute("key") == key).Attribute("value").Value;

        /// <summary>The columns the query selects from the audit database for the email (@g), which must have a row.</summary>
        public object[] AuditRow(string query, Guid emailGuid)
        {
            // Takes the first connectionStrings entry of Web.config as the audit database.
            using (var connection = new NpgsqlConnection((string)WebConfig.Root.Element("connectionStrings").Element("add").Attribute("connectionString")))
            using (var command = new NpgsqlCommand(query, connection))
            {
                connection.Open();
                // Binds the email's GUID to @g, the only parameter the callers' queries use.
                command.Parameters.AddWithValue("g", emailGuid);
                using (NpgsqlDataReader row = command.ExecuteReader())
                {
                    // Fails the test when no row matches, rather than returning empty values; only
                    // the first row is read.
                    Assert.True(row.Read());
                    // Values come back in the query's column order, typed by the provider, which
                    // lets callers compare them with an object array such as { 1, false }.
                    var values = new object[row.FieldCount];
                    row.GetValues(values);
                    return values;
                }
            }
        }

        /// <summary>
        /// Asks for a token with the client-credentials grant, the configured client id and the
        /// given secret; it blocks on Result and leaves the status for the caller to check.
        /// </summary>
        public HttpResponseMessage RequestToken(string secret) =>
            Http.PostAsync(BaseUrl + "OAuth/Token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "client_credentials", ["client_id"] = Setting("clientID"), ["client_secret"] = secret,
            })).Result;

        public HttpResponseMessage Post(string path, HttpContent content, bool signedIn = true)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, BaseUrl + path) { Content = content };
            // Each signed-in call fetches a new token with the configured apiKey and sends it as a
            // Bearer header.
            if (signedIn)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)Json(RequestToken(Setting("apiKey")))["access_token"]);
            }
            // Content may be null, which the error theory uses to post without a body.
            return Http.SendAsync(request).Result;
        }

        /// <summary>
        /// Anonymous GET, used for the Swagger endpoints and the liveness probe.
        /// </summary>
        public HttpResponseMessage Get(string path) => Http.GetAsync(BaseUrl + path).Result;

        /// <summary>
        /// Parses the body as a JSON object; a body that is not a JSON object makes JObject.Parse
        /// throw.
        /// </summary>
        public static JObject Json(HttpResponseMessage response) => JObject.Parse(response.Content.ReadAsStringAsync().Result);

        private bool Answers()
        {
            try
            {
                // The Swagger document is the liveness probe: only a 200 counts as running.
                return Get("swagger/docs/v1").StatusCode == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                // Result wraps the connection failure in an AggregateException when nothing
                // listens, and that means the API has to be started; other exceptions propagate.
                return false;
            }
        }

        private static void RunScript(string argument)
        {
            // The script path is quoted so a checkout path with spaces stays one argument; without
            // shell execution and redirection, the script shares the test runner's console.
            var start = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "BRAVATO.API", "run.sh") + "\" " + argument) { UseShellExecute = false };
            using (Process script = Process.Start(start))
            {
                // Blocks until run.sh exits, so the constructor returns only after the script has
                // finished; a non-zero exit fails fixture creation and with it every test in the
                // class.
                script.WaitForExit();
                Assert.True(script.ExitCode == 0, "BRAVATO.API/run.sh " + argument + " failed");
            }
        }

        /// <summary>
        /// Recurses one folder up per call until the solution file is found; trimming the trailing
        /// '/' makes GetDirectoryName return the parent rather than the same folder.
        /// </summary>
        private static string FindRoot(string folder) =>
            File.Exists(Path.Combine(folder, "OutboundEmailValidation.sln")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd('/')));

        public void Dispose()
        {
            // Stops the API only when the constructor started it, so a server run by hand keeps
            // running.
            if (started)
            {
                RunScript("stop");
            }
        }
    }

    /// <summary>
    /// IClassFixture gives every test here the same ApiFixture instance, so the server is probed,
    /// and if needed started, once per class.
    /// </summary>
    public class ApiTests : IClassFixture<ApiFixture>
    {
        private readonly ApiFixture api;

        public ApiTests(ApiFixture api)
        {
            this.api = api;
        }

        /// <summary>Posts an email of the sample client (1) to api/EmailValidation, with files as (name, content).</summary>
        private JObject Validate(string to, string subject = "", string body = "", params (string, string)[] files)
        {
            // Each field goes as its own string part named after the model property; CC and BCC
            // are sent empty rather than left out.
            var form = new MultipartFormDataContent();
            var fields = new Dictionary<string, string>
            {
                ["ClientId"] = "1", ["LoggedInUser"] = "agent", ["From"] = "agent@example.com", ["To"] = to, ["CC"] = "", ["BCC"] = "",
                ["Subject"] = subject, ["Body"] = body,
            };
            foreach (KeyValuePair<string, string> field in fields)
            {
                form.Add(new StringContent(field.Value), field.Key);
            }
            foreach ((string name, string content) in files)
            {
                // Every file goes under the part name "file" with its own file name, its text
                // encoded as UTF-8 bytes.
                form.Add(new ByteArrayContent(Encoding.UTF8.GetBytes(content)), "file", name);
            }
            HttpResponseMessage response = api.Post("api/EmailValidation", form);
            // The body is parsed before the status check, so a failing status shows the server's
            // answer in the assertion message.
            JObject answer = ApiFixture.Json(response);
            Assert.True(response.StatusCode == HttpStatusCode.OK, answer.ToString());
            return answer;
        }

        [Fact]
        public void TokenIsGivenForTheConfiguredKeyAndTheApiWantsIt()
        {
            // With the configured key the token endpoint answers 200 with a bearer token; with any
            // other secret it answers 400 and invalid_credentials.
            HttpResponseMessage good = api.RequestToken(api.Setting("apiKey"));
            Assert.Equal(HttpStatusCode.OK, good.StatusCode);
            Assert.Equal("bearer", (string)ApiFixture.Json(good)["token_type"]);

            HttpResponseMessage wrong = api.RequestToken("wrong-key");
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Equal("invalid_credentials", (string)ApiFixture.Json(wrong)["error"]);

            // Without a token, the protected LogSummary endpoint must refuse with 401 even for a
            // well-formed JSON body.
            Assert.Equal(HttpStatusCode.Unauthorized, api.Post("api/LogSummary", new StringContent("{}", Encoding.UTF8, "application/json"), false).StatusCode);
        }

        [Fact]
        public void TokenIsGivenForAClientIdConfiguredInUpperCase()
        {
            // Runs the OAuth provider in process rather than over HTTP, with the client id set in
            // upper case and a secret that matches the configured key.
            string clientId = api.Setting("clientID").ToUpper();
            TestSettings.Set("clientID", clientId);
            TestSettings.Set("apiKey", "example-key");
            var options = new OAuthAuthorizationServerOptions();
            var validation = new OAuthValidateClientAuthenticationContext(options, new NameValueCollection { ["client_id"] = clientId, ["client_secret"] = "example-key" });
            var grant = new OAuthGrantClientCredentialsContext(options, clientId);

            // Two separate provider instances: validation and the grant must each accept the
            // upper-case id on their own.
            new AppOAuthProvider().ValidateClientAuthentication(validation).Wait();
            new AppOAuthProvider().GrantClientCredentials(grant).Wait();

            Assert.True(validation.IsValidated);
            // The grant's error description becomes the failure message.
            Assert.True(grant.IsValidated, grant.ErrorDescription);
        }

        [Fact]
        public void EmailIsValidatedAgainstTheClientConfigurationAndAudited()
        {
            // Two recipients separated by ';', a subject and an HTML body, so that recipients,
            // subject and body each give a finding.
            JObject result = Validate("friend@gmail.com;colleague@example.com", "Confidential figures", "<p>Pay to DE89370400440532013000</p>");

            JToken recipients = result["RecipientValidationResult"];
            Assert.False((bool)recipients["isRecipientValid"]);
            Assert.Empty(recipients["FromEmailValidationResult"]["Warnings"]);
            // Picks the first recipient's own result, which must carry errors, while the sender's
            // check has no warnings.
            JToken gmail = recipients["RecipientEmailValidationResult"]["ToValidation"].Single(r => (string)r["recipientEmail"] == "friend@gmail.com");
            Assert.NotEmpty(gmail["Errors"]);
            Assert.Equal("Word Search- (confidential)", (string)result["SubjectValidationResult"]["searchResults"].Single()["Key"]);
            Assert.Equal("IBAN", (string)result["BodyValidationResult"]["searchResults"].Single()["Key"]);

            Guid emailGuid = (Guid)result["EmailGuid"];
            Assert.NotEqual(Guid.Empty, emailGuid);
            // The audit tables, joined on EmailGUID, must record one error and an invalid subject
            // for this email.
            Assert.Equal(new object[] { 1, false },
                api.AuditRow("SELECT a.TotalErrors, r.isSubjectValid FROM AuditLog a JOIN AuditLogResult r USING (EmailGUID) WHERE EmailGUID = @g", emailGuid));
        }

        [Fact]
        public void AllWhiteListedRecipientsPassWithoutFurtherChecks()
        {
            // The same subject that gives a finding when an outside recipient is present is not
            // checked at all here: the subject result is JSON null once every recipient is
            // white-listed.
            JObject result = Validate("colleague@example.com;partner@trusted.example", "Confidential figures");

            Assert.True((bool)result["RecipientValidationResult"]["isRecipientValid"]);
            Assert.True((bool)result["RecipientValidationResult"]["IsAllRecipientWhiteListed"]);
            Assert.Equal(JTokenType.Null, result["SubjectValidationResult"].Type);
        }

        /// <summary>The posted files reach the attachment and graphic checks (EmailAttachmentValidator).</summary>
        [Fact]
        public void AttachmentsAreHandedToAttachmentValidation()
        {
            // The .png holds text, yet it lands among the graphics, so the split between
            // attachment and graphic checks follows the file name here.
            JObject result = Validate("friend@gmail.com", "", "", ("notes.txt", "meeting notes"), ("logo.png", "not really a picture"));

            JToken attachments = result["AttachmentValidationResult"];
            Assert.Equal("notes.txt", (string)attachments["AttachmentResult"].Single()["FileName"]);
            Assert.Equal("logo.png", (string)attachments["GraphicSectionResult"].Single()["FileName"]);
        }

        [Theory]
        [InlineData("7", HttpStatusCode.NotFound)]
        [InlineData(null, HttpStatusCode.BadRequest)]
        public void UnknownClientOrNoEmailGivesAnExceptionModel(string clientId, HttpStatusCode status)
        {
            // "7" goes as the only form field, so no email fields are sent; the null case posts no
            // body at all.
            HttpContent content = clientId == null ? null : new MultipartFormDataContent { { new StringContent(clientId), "ClientId" } };

            HttpResponseMessage response = api.Post("api/EmailValidation", content);

            Assert.Equal(status, response.StatusCode);
            // Both failures answer with a JSON model whose ErrorMessage is not empty.
            Assert.NotEmpty((string)ApiFixture.Json(response)["ErrorMessage"]);
        }

        [Fact]
        public void LogSummaryRecordsTheSendStatusOnTheAuditRow()
        {
            // Validation first creates the audit row that the summary then updates.
            Guid emailGuid = (Guid)Validate("friend@gmail.com")["EmailGuid"];
            var summary = new JObject
            {
                ["clientID"] = 1, ["EmailGUID"] = emailGuid, ["EmailSendStatus"] = true,
                ["DialogStartTime"] = "2024-05-06T09:00:00", ["DialogEndTime"] = "2024-05-06T09:02:00", ["UserActionStartTime"] = "2024-05-06T09:01:00",
            };

            HttpResponseMessage response = api.Post("api/LogSummary", new StringContent(summary.ToString(), Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.NotEmpty((string)ApiFixture.Json(response)["SuccessMessage"]);
            // The send status must read back as true, and the three times exactly as posted with
            // no time-zone shift; UserActionStartTime lands in the UserActionsStart column.
            Assert.Equal(new object[] { true, new DateTime(2024, 5, 6, 9, 0, 0), new DateTime(2024, 5, 6, 9, 2, 0), new DateTime(2024, 5, 6, 9, 1, 0) },
                api.AuditRow("SELECT EmailSendStatus, DialogStartTime, DialogEndTime, UserActionsStart FROM AuditLog WHERE EmailGUID = @g", emailGuid));
        }

        [Fact]
        public void SwaggerDescribesTheOperationsAndServesItsPage()
        {
            JObject swagger = ApiFixture.Json(api.Get("swagger/docs/v1"));

            // The document must follow Swagger 2.0 and list POST on both endpoints, and the UI
            // page must come back as HTML.
            Assert.Equal("2.0", (string)swagger["swagger"]);
            Assert.NotNull(swagger["paths"]["/api/EmailValidation"]["post"]);
            Assert.NotNull(swagger["paths"]["/api/LogSummary"]["post"]);
            HttpResponseMessage page = api.Get("swagger/ui/index");
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
        }
    }
}
