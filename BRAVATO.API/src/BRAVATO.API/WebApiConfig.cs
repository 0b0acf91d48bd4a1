/*
 * Registers attribute and conventional api/{controller}/{id} routes and limits authentication to
 * bearer tokens.
 */
using System.Web.Http;
using HostAuthenticationFilter = System.Web.Http.HostAuthenticationFilter;

namespace BRAVATO.API
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            // Suppressing host authentication drops any identity set by the host, so only the
            // Bearer filter added next decides who the caller is.
            config.SuppressDefaultHostAuthentication();

            config.Filters.Add(new HostAuthenticationFilter("Bearer"));
        }
    }
}
