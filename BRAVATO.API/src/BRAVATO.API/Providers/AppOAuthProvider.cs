/*
 * Checks OAuth client credentials against application settings and issues a bearer-token identity.
 * The OWIN token endpoint first calls ValidateClientAuthentication, which reads the client id and
 * secret from the form body, requires the id to parse as a GUID and both to equal the configured
 * values; only a validated client reaches GrantClientCredentials, which re-checks the id against
 * the configured GUID and adds a LoggedOn claim.
 */
using Microsoft.Owin.Security.OAuth;
using System;
using System.Threading.Tasks;
using System.Security.Claims;

namespace BRAVATO.API.Providers
{
    public class AppOAuthProvider : OAuthAuthorizationServerProvider
    {
        public object awaitTask { get; private set; }

        public override async Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            string clientId;
            string clientSecret;
            // Only form-posted credentials are read, so clients must send client_id and
            // client_secret in the request body.
            context.TryGetFormCredentials(out clientId, out clientSecret);
            Guid clientIdGuid;
            if (context.ClientId == null || clientSecret == null || !Guid.TryParse(clientId, out clientIdGuid))
            {
                context.SetError("invalid_credentials", "A valid client_Id and client_Secret must be provided.");
                context.Rejected();
                return;
            }

            // Load client information

            bool Validated =
               (System.Configuration.ConfigurationManager.AppSettings["clientID"] == clientId)
                && (System.Configuration.ConfigurationManager.AppSettings["apiKey"] == clientSecret);

            if (!Validated)
            {
                context.SetError("invalid_credentials", "A valid client_Id and client_Secret must be provided.");
                context.Rejected();
                return;
            }

            // Marking the client validated is what lets the grant step run.
            await Task.Run(() => context.Validated(clientId));
        }

        public override async Task GrantClientCredentials(OAuthGrantClientCredentialsContext context)
        {
            Guid guid;
            Guid.TryParse(context.ClientId, out guid);
            Guid configuredGuid;

            bool isValidClient =
                Guid.TryParse(System.Configuration.ConfigurationManager.AppSettings["ClientId"], out configuredGuid) && configuredGuid == guid;
            if (!isValidClient)
            {
                context.SetError("invalid_grant", "Invaild client.");
                context.Rejected();
                return;
            }
            var claimsIdentity = new ClaimsIdentity(context.Options.AuthenticationType);
            // The claim records local server time as text in the current culture's format.
            claimsIdentity.AddClaim(new Claim("LoggedOn", DateTime.Now.ToString()));
            await Task.Run(() => context.Validated(claimsIdentity));
        }

    }
}
