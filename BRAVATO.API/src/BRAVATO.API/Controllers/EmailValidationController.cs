/*
 * Accepts an email as multipart/form-data, saves its file parts under the APIFilePath folder and
 * reads the form fields into an EmailItemsModel. It then passes that model, with the client's
 * configuration objects, to the injected validator and returns the validator's result. Both
 * dependencies come in through the constructor. The finally block deletes the saved files whether
 * validation succeeds, throws or finds no configuration.
 */
using BRAVATO.API.CoreFeatures;
using BRAVATO.API.Helpers;
using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace BRAVATO.API.Controllers
{
    [Authorize]
    public class EmailValidationController : ApiController
    {
        private readonly IEmailValidator _emailValidator;
        private readonly IAppConfiguration _appConfiguration;

        public EmailValidationController(IEmailValidator emailValidator, IAppConfiguration appConfiguration)
        {
            _emailValidator = emailValidator;
            _appConfiguration = appConfiguration;
        }

        /// <summary>
        /// Validates an email against its client's configuration
        /// </summary>
        /// <remarks>multipart/form-data: ClientId, LoggedInUser, From, To, CC, BCC (addresses separated by ';'), Subject, Body (HTML) and a file part per attachment</remarks>
        [HttpPost]
        public async Task<IHttpActionResult> Post()
        {
            // Any other content type is rejected with 400 before anything is written to disk.
            if (!Request.Content.IsMimeMultipartContent("form-data"))
            {
                return Content(HttpStatusCode.BadRequest, new ExceptionModel() { ErrorMessage = "The email must be sent as multipart/form-data." });
            }
            string rootPath = System.Configuration.ConfigurationManager.AppSettings["APIFilePath"];
            // CreateDirectory does nothing when the folder already exists; here it makes sure the
            // provider has somewhere to write the file parts.
            Directory.CreateDirectory(rootPath);
            MultipartFormDataStreamProvider provider = new MultipartFormDataStreamProvider(rootPath);
            // Writes each file part to rootPath and gathers the plain fields into FormData. This
            // runs before the try, so the finally below deletes only the files of a request that
            // was read in full.
            await Request.Content.ReadAsMultipartAsync(provider);
            try
            {
                EmailItemsModel emailItems = EmailItemsForm.Read(provider);
                // A missing or non-numeric ClientId reaches this call as 0 (see
                // EmailItemsForm.Read); an empty result is answered with 404.
                List<ConfigurationObject> configurationObjects = _appConfiguration.BuildConfigurationObject(emailItems.ClientId);
                if (configurationObjects.Count == 0)
                {
                    // The message quotes the raw ClientId field, not the parsed number, so a value
                    // such as "abc" appears exactly as it was sent.
                    return Content(HttpStatusCode.NotFound, new ExceptionModel() { ErrorMessage = "There is no configuration for client '" + provider.FormData["ClientId"] + "'." });
                }
                return Ok(await _emailValidator.GetEmailValidationAsync(configurationObjects, emailItems));
            }
            finally
            {
                // the attachments AttachmentValidation did not move away
                foreach (MultipartFileData file in provider.FileData)
                {
                    // File.Delete does not throw for a path that no longer exists, so attachments
                    // already moved elsewhere are skipped without error.
                    File.Delete(file.LocalFileName);
                }
            }
        }
    }
}
