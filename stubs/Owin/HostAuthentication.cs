// Stand-in for Microsoft.AspNet.WebApi.Owin (System.Web.Http.Owin), which is not served here: the
// HostAuthenticationFilter and SuppressDefaultHostAuthentication that WebApiConfig.cs (003) calls. The
// principal comes from OwinHttpModule, which authenticated the request's bearer token.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Http.Owin;
using Microsoft.Owin.Host.SystemWeb;

namespace System.Web.Http
{
    /// <summary>Sets the request's principal from the host's authentication of the given type.</summary>
    public class HostAuthenticationFilter : IAuthenticationFilter
    {
        public HostAuthenticationFilter(string authenticationType)
        {
            AuthenticationType = authenticationType ?? throw new ArgumentNullException(nameof(authenticationType));
        }

        public string AuthenticationType { get; }
        public bool AllowMultiple => true;

        public Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            HttpContextBase http = context.Request.Properties.TryGetValue("MS_HttpContext", out object value)
                ? value as HttpContextBase : null;
            // The principal comes from the HttpContext items where OwinHttpModule stored it, while
            // the Web API library asks the OWIN authentication manager. When there is no entry,
            // the principal is left as it was.
            var principal = (http?.Items ?? HttpContext.Current?.Items)?[OwinHttpModule.PrincipalKey + AuthenticationType] as IPrincipal;
            if (principal != null)
                context.Principal = principal;
            return Task.FromResult(0);
        }

        /// <summary>On a 401 answer, names this authentication type in WWW-Authenticate.</summary>
        public Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            if (context.Result != null)
                context.Result = new ChallengeResult(context.Result, AuthenticationType);
            return Task.FromResult(0);
        }

        private class ChallengeResult : IHttpActionResult
        {
            private readonly IHttpActionResult inner;
            private readonly string scheme;

            public ChallengeResult(IHttpActionResult inner, string scheme) { this.inner = inner; this.scheme = scheme; }

            public async Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
            {
                HttpResponseMessage response = await inner.ExecuteAsync(cancellationToken);
                // The header is added here on a 401, while the library leaves it to the OWIN
                // middleware through an authentication challenge.
                if (response.StatusCode == HttpStatusCode.Unauthorized && !response.Headers.WwwAuthenticate.Any(h => h.Scheme == scheme))
                    response.Headers.WwwAuthenticate.Add(new AuthenticationHeaderValue(scheme));
                return response;
            }
        }
    }

    public static class OwinHttpConfigurationExtensions
    {
        /// <summary>Drops the principal the host set, so that only authentication filters set one.</summary>
        public static void SuppressDefaultHostAuthentication(this HttpConfiguration configuration)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));
            configuration.MessageHandlers.Insert(0, new PassiveAuthenticationMessageHandler());
        }
    }
}

namespace System.Web.Http.Owin
{
    public class PassiveAuthenticationMessageHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpRequestContext requestContext = request.GetRequestContext();
            if (requestContext != null)
                requestContext.Principal = new ClaimsPrincipal(new ClaimsIdentity());
            return base.SendAsync(request, cancellationToken);
        }
    }
}
