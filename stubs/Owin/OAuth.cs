// Stand-in for the OWIN sign-in packages, which are not served here: Owin (IAppBuilder), Microsoft.Owin
// (PathString), Microsoft.Owin.Security.OAuth (the authorization server options, provider and contexts) and
// Microsoft.AspNet.Identity.Owin's UseOAuthBearerTokens. Only the members the web API (003) calls:
// Startup.cs and Providers/AppOAuthProvider.cs. OwinHttpModule.cs does the serving.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security.OAuth;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public class AppBuilder : IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }

    public static class AppBuilderExtensions
    {
        internal const string ServersKey = "stub.OAuthAuthorizationServers";

        /// <summary>Serves the options' token endpoint and accepts the bearer tokens it issues.</summary>
        public static void UseOAuthBearerTokens(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            if (app == null) throw new ArgumentNullException(nameof(app));
            if (options == null) throw new ArgumentNullException(nameof(options));
            // Only records the options in Properties for OwinHttpModule to find, unlike
            // Microsoft.AspNet.Identity.Owin, which adds the authorization server and bearer
            // middleware to the pipeline.
            if (!app.Properties.TryGetValue(ServersKey, out object list))
                app.Properties[ServersKey] = list = new List<OAuthAuthorizationServerOptions>();
            ((List<OAuthAuthorizationServerOptions>)list).Add(options);
        }
    }
}

namespace Microsoft.Owin
{
    public struct PathString
    {
        public PathString(string value)
        {
            if (!string.IsNullOrEmpty(value) && value[0] != '/')
                throw new ArgumentException("The path must start with '/'.", nameof(value));
            Value = value;
        }

        public string Value { get; }
        public bool HasValue => !string.IsNullOrEmpty(Value);
        public bool Equals(string path) => string.Equals(Value, path, StringComparison.OrdinalIgnoreCase);
        public override string ToString() => Value ?? "";
    }
}

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerOptions
    {
        public string AuthenticationType { get; set; } = "Bearer";
        public PathString TokenEndpointPath { get; set; }
        public OAuthAuthorizationServerProvider Provider { get; set; } = new OAuthAuthorizationServerProvider();
        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);
        /// <summary>When false, the token endpoint answers only https or callers on this machine.</summary>
        public bool AllowInsecureHttp { get; set; }
    }

    public class OAuthAuthorizationServerProvider
    {
        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context) => Task.FromResult(0);

        /// <summary>Refuses unless overridden.</summary>
        public virtual Task GrantClientCredentials(OAuthGrantClientCredentialsContext context)
        {
            context.Rejected();
            return Task.FromResult(0);
        }
    }

    public abstract class OAuthContext
    {
        protected OAuthContext(OAuthAuthorizationServerOptions options) { Options = options; }

        public OAuthAuthorizationServerOptions Options { get; }
        public bool IsValidated { get; private set; }
        public bool HasError => Error != null;
        public string Error { get; private set; }
        public string ErrorDescription { get; private set; }

        public void SetError(string error, string errorDescription = null)
        {
            Error = error;
            ErrorDescription = errorDescription;
            IsValidated = false;
        }

        public void Rejected() => IsValidated = false;

        protected bool Validate()
        {
            IsValidated = true;
            Error = ErrorDescription = null;
            return true;
        }
    }

    public class OAuthValidateClientAuthenticationContext : OAuthContext
    {
        public OAuthValidateClientAuthenticationContext(OAuthAuthorizationServerOptions options, NameValueCollection parameters)
            : base(options)
        {
            Parameters = parameters;
        }

        public NameValueCollection Parameters { get; }
        public string ClientId { get; private set; }

        /// <summary>Reads client_id and client_secret from the posted form; a found client_id becomes ClientId.</summary>
        public bool TryGetFormCredentials(out string clientId, out string clientSecret)
        {
            clientId = Parameters["client_id"];
            clientSecret = null;
            if (string.IsNullOrEmpty(clientId)) { clientId = null; return false; }
            clientSecret = Parameters["client_secret"];
            ClientId = clientId;
            return true;
        }

        public bool Validated(string clientId)
        {
            ClientId = clientId;
            return Validate();
        }
    }

    public class OAuthGrantClientCredentialsContext : OAuthContext
    {
        public OAuthGrantClientCredentialsContext(OAuthAuthorizationServerOptions options, string clientId)
            : base(options)
        {
            ClientId = clientId;
        }

        public string ClientId { get; }
        public ClaimsIdentity Identity { get; private set; }

        public bool Validated(ClaimsIdentity identity)
        {
            Identity = identity ?? throw new ArgumentNullException(nameof(identity));
            return Validate();
        }
    }
}
