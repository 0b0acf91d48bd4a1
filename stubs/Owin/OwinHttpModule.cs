// Stand-in for the OWIN host (Microsoft.Owin.Host.SystemWeb) and the OAuth authorization server and bearer
// middleware behind UseOAuthBearerTokens, which are not served here. An HTTP module, registered by this
// assembly at application start, runs the app's Startup.Configuration(IAppBuilder) once, answers
// POST <TokenEndpointPath> (grant_type=client_credentials) through the options' Provider, and authenticates
// "Authorization: Bearer <token>" requests with the tokens it issued (encrypted and signed, see BearerToken).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Compilation;
using System.Web.Configuration;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json;
using Owin;

[assembly: PreApplicationStartMethod(typeof(Microsoft.Owin.Host.SystemWeb.OwinHttpModule), nameof(Microsoft.Owin.Host.SystemWeb.OwinHttpModule.Register))]

namespace Microsoft.Owin.Host.SystemWeb
{
    public class OwinHttpModule : IHttpModule
    {
        /// <summary>HttpContext.Items key prefix under which an authenticated bearer principal is kept, by authentication type.</summary>
        public const string PrincipalKey = "stub.owin.Principal:";

        private static readonly Lazy<List<OAuthAuthorizationServerOptions>> Servers =
            new Lazy<List<OAuthAuthorizationServerOptions>>(RunStartup);

        public static void Register() => HttpApplication.RegisterModule(typeof(OwinHttpModule));

        public void Init(HttpApplication application)
        {
            _ = Servers.Value; // Startup runs when the first application instance is made; its failure stops the application
            application.BeginRequest += (sender, e) => OnBeginRequest(((HttpApplication)sender).Context);
            application.AuthenticateRequest += (sender, e) => OnAuthenticateRequest(((HttpApplication)sender).Context);
        }

        public void Dispose() { }

        /// <summary>Runs the Startup class named by appSettings "owin:appStartup", else [assembly name].Startup.</summary>
        private static List<OAuthAuthorizationServerOptions> RunStartup()
        {
            var app = new AppBuilder();
            Type startup = FindStartup();
            if (startup != null)
            {
                MethodInfo configuration = startup.GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                    ?? throw new MissingMethodException(startup.FullName, "Configuration(IAppBuilder)");
                configuration.Invoke(configuration.IsStatic ? null : Activator.CreateInstance(startup), new object[] { app });
            }
            return app.Properties.TryGetValue(AppBuilderExtensions.ServersKey, out object servers)
                ? (List<OAuthAuthorizationServerOptions>)servers : new List<OAuthAuthorizationServerOptions>();
        }

        /// <summary>
        /// Only two sources are tried: the appSettings key owin:appStartup as a type name, and a
        /// Startup class in a namespace named after a referenced assembly. Unlike
        /// Microsoft.Owin.Host.SystemWeb, it does not read the OwinStartup attribute, friendly
        /// names or owin:AutomaticAppStartup.
        /// </summary>
        private static Type FindStartup()
        {
            string named = WebConfigurationManager.AppSettings["owin:appStartup"];
            if (!string.IsNullOrEmpty(named))
                return BuildManager.GetType(named, true);
            return BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                .Select(a => a.GetType(a.GetName().Name + ".Startup", false))
                .FirstOrDefault(t => t != null);
        }

        private static void OnBeginRequest(HttpContext context)
        {
            string path = context.Request.AppRelativeCurrentExecutionFilePath.TrimStart('~');
            OAuthAuthorizationServerOptions options = Servers.Value.FirstOrDefault(o => o.TokenEndpointPath.Equals(path));
            if (options == null || !context.Request.HttpMethod.Equals("POST", StringComparison.OrdinalIgnoreCase))
                return;
            // Plain http is refused unless allowed or the caller is on this machine: the host listens on
            // 127.0.0.1 only, behind nginx, so no token crosses a network in the clear.
            bool secure = options.AllowInsecureHttp || context.Request.IsSecureConnection || context.Request.IsLocal;
            // When AllowInsecureHttp is false, Microsoft.Owin.Security.OAuth leaves a plain-http
            // token request unanswered by the endpoint, whether or not the caller is on this
            // machine. Here local callers are served and others get a 400 invalid_request.
            NameValueCollection form = ReadForm(context.Request);
            Dictionary<string, object> answer = secure
                ? Task.Run(() => IssueToken(options, form)).GetAwaiter().GetResult()
                : Error("invalid_request", "The token endpoint answers https only.");
            HttpResponse response = context.Response;
            response.StatusCode = answer.ContainsKey("error") ? 400 : 200;
            response.ContentType = "application/json";
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Write(JsonConvert.SerializeObject(answer));
            context.ApplicationInstance.CompleteRequest();
        }

        private static NameValueCollection ReadForm(HttpRequest request)
        {
            string contentType = request.ContentType ?? "";
            return contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)
                ? new NameValueCollection(request.Unvalidated.Form) : null; // a secret may hold "<"
        }

        private static async Task<Dictionary<string, object>> IssueToken(OAuthAuthorizationServerOptions options, NameValueCollection form)
        {
            if (form == null)
                return Error("invalid_request", "The request must be a form post (application/x-www-form-urlencoded).");

            var client = new OAuthValidateClientAuthenticationContext(options, form);
            await options.Provider.ValidateClientAuthentication(client);
            if (!client.IsValidated)
                return Error(client.Error ?? "invalid_client", client.ErrorDescription);

            string grantType = form["grant_type"];
            if (string.IsNullOrEmpty(grantType))
                return Error("invalid_request", "grant_type is missing.");
            if (grantType != "client_credentials")
                return Error("unsupported_grant_type", null);

            var grant = new OAuthGrantClientCredentialsContext(options, client.ClientId);
            await options.Provider.GrantClientCredentials(grant);
            if (!grant.IsValidated)
                return Error(grant.Error ?? "unauthorized_client", grant.ErrorDescription);

            return new Dictionary<string, object>
            {
                ["access_token"] = BearerToken.Protect(grant.Identity, options.AccessTokenExpireTimeSpan),
                ["token_type"] = "bearer",
                ["expires_in"] = (long)options.AccessTokenExpireTimeSpan.TotalSeconds,
            };
        }

        private static Dictionary<string, object> Error(string error, string description)
        {
            var answer = new Dictionary<string, object> { ["error"] = error };
            if (description != null) answer["error_description"] = description;
            return answer;
        }

        private static void OnAuthenticateRequest(HttpContext context)
        {
            string header = context.Request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                return;
            ClaimsIdentity identity = BearerToken.Unprotect(header.Substring(7).Trim());
            if (identity == null || !Servers.Value.Any(o => o.AuthenticationType == identity.AuthenticationType))
                return;
            var principal = new ClaimsPrincipal(identity);
            context.Items[PrincipalKey + identity.AuthenticationType] = principal;
            context.User = principal;
        }
    }

    /// <summary>
    /// An access token: the identity's claims and an expiry, encrypted (AES) and signed (HMAC-SHA256). The keys come
    /// from the validationKey of Web.config's &lt;machineKey&gt; when it is set in hex, else they are made at random
    /// when the application starts (its tokens then end with it). Mono's MachineKey.Protect is not used: it lets
    /// altered data through.
    /// </summary>
    internal static class BearerToken
    {
        private class Ticket
        {
            public string AuthenticationType, NameClaimType, RoleClaimType;
            public List<string[]> Claims;
            public DateTime ExpiresUtc;
        }

        private static readonly byte[] MasterKey = ReadMasterKey();
        private static readonly byte[] EncryptionKey = DeriveKey("encryption"), SigningKey = DeriveKey("signing");

        private static byte[] ReadMasterKey()
        {
            var section = (MachineKeySection)WebConfigurationManager.GetSection("system.web/machineKey");
            string configured = section?.ValidationKey ?? "";
            if (configured.Length >= 32 && configured.Length % 2 == 0 && configured.All(Uri.IsHexDigit))
                return Enumerable.Range(0, configured.Length / 2).Select(i => Convert.ToByte(configured.Substring(i * 2, 2), 16)).ToArray();
            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(key);
            return key;
        }

        private static byte[] DeriveKey(string purpose)
        {
            using (var hmac = new HMACSHA256(MasterKey))
                return hmac.ComputeHash(Encoding.UTF8.GetBytes("stub.OAuth.AccessToken." + purpose));
        }

        public static string Protect(ClaimsIdentity identity, TimeSpan lifetime)
        {
            var ticket = new Ticket
            {
                AuthenticationType = identity.AuthenticationType,
                NameClaimType = identity.NameClaimType,
                RoleClaimType = identity.RoleClaimType,
                Claims = identity.Claims.Select(c => new[] { c.Type, c.Value, c.ValueType }).ToList(),
                ExpiresUtc = DateTime.UtcNow.Add(lifetime),
            };
            byte[] plain = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ticket));
            using (var aes = Aes.Create())
            using (var hmac = new HMACSHA256(SigningKey))
            {
                aes.Key = EncryptionKey;
                aes.GenerateIV();
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                byte[] body = aes.IV.Concat(cipher).ToArray();
                byte[] token = body.Concat(hmac.ComputeHash(body)).ToArray();
                return Convert.ToBase64String(token).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        /// <summary>The token's identity, or null when it is not one of ours, was altered, or has expired.</summary>
        public static ClaimsIdentity Unprotect(string token)
        {
            try
            {
                string base64 = token.Replace('-', '+').Replace('_', '/');
                byte[] data = Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
                if (data.Length < 16 + 16 + 32) return null;
                byte[] body = data.Take(data.Length - 32).ToArray(), signature = data.Skip(data.Length - 32).ToArray();
                byte[] expected;
                using (var hmac = new HMACSHA256(SigningKey)) expected = hmac.ComputeHash(body);
                int difference = 0;
                for (int i = 0; i < 32; i++) difference |= expected[i] ^ signature[i];
                if (difference != 0) return null;
                byte[] plain;
                using (var aes = Aes.Create())
                {
                    aes.Key = EncryptionKey;
                    aes.IV = body.Take(16).ToArray();
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                        plain = decryptor.TransformFinalBlock(body, 16, body.Length - 16);
                }
                var ticket = JsonConvert.DeserializeObject<Ticket>(Encoding.UTF8.GetString(plain));
                if (ticket.ExpiresUtc <= DateTime.UtcNow) return null;
                return new ClaimsIdentity(ticket.Claims.Select(c => new Claim(c[0], c[1], c[2])),
                    ticket.AuthenticationType, ticket.NameClaimType, ticket.RoleClaimType);
            }
            catch (Exception e) when (e is FormatException || e is CryptographicException || e is JsonException)
            {
                return null;
            }
        }
    }
}
