/*
 * Builds an EmailItemsModel from the form fields that a MultipartFormDataStreamProvider has
 * collected. It keeps the provider on the model so that later steps can reach the uploaded files.
 */
using BRAVATO.API.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace BRAVATO.API.Helpers
{
    /// <summary>
    /// The email of a multipart/form-data request: fields ClientId, LoggedInUser, From, To, CC, BCC (addresses separated by ';'),
    /// Subject and Body (HTML); the attachments stay in the provider's files
    /// </summary>
    public static class EmailItemsForm
    {
        public static EmailItemsModel Read(MultipartFormDataStreamProvider provider)
        {
            int clientId;
            // The TryParse result is ignored, so a missing or non-numeric ClientId leaves clientId
            // at 0.
            int.TryParse(provider.FormData["ClientId"], out clientId);
            EmailItemsModel emailItems = new EmailItemsModel();
            emailItems.ClientId = clientId;
            // Missing sender fields become empty strings, while Subject and Body below stay null
            // when they are absent.
            emailItems.LoggedInUser = provider.FormData["LoggedInUser"] ?? string.Empty;
            emailItems.Recipient.From = provider.FormData["From"] ?? string.Empty;
            emailItems.Recipient.To = Addresses(provider.FormData["To"]);
            emailItems.Recipient.CC = Addresses(provider.FormData["CC"]);
            emailItems.Recipient.BCC = Addresses(provider.FormData["BCC"]);
            emailItems.Subject.Subject = provider.FormData["Subject"];
            emailItems.Body.Body = provider.FormData["Body"];
            // The body is always treated as HTML, whatever was sent.
            emailItems.Body.isHTMLBody = true;
            emailItems.provider = provider;
            return emailItems;
        }

        private static List<string> Addresses(string field)
        {
            return (field ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x != string.Empty).ToList();
        }
    }
}
