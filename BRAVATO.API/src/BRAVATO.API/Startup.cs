/*
 * OWIN start-up that enables OAuth bearer tokens: requests to /OAuth/Token are handled by
 * AppOAuthProvider, and the issued tokens are accepted on later requests.
 */
using Microsoft.Owin.Security.OAuth;
using Owin;
using BRAVATO.API.Providers;
using Microsoft.Owin;

namespace BRAVATO.API
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            this.ConfigureOAuth(app);
        }
        private void ConfigureOAuth(IAppBuilder app)
        {
            // No expiry or HTTP options are set, so the middleware defaults apply.
            OAuthAuthorizationServerOptions OAuthServerOptions = new OAuthAuthorizationServerOptions()
            {
                TokenEndpointPath = new PathString("/OAuth/Token"),
                Provider = new AppOAuthProvider()
            };
            // Token Generation  
            app.UseOAuthBearerTokens(OAuthServerOptions);
             
        }
    }
}
