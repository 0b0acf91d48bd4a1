/*
 * Turns on Swagger documentation and its UI at start-up through WebActivatorEx's pre-start hook,
 * describing one API version and an API key sent in the Authorization header, which the UI lets
 * users enter.
 */
using System.Web.Http;
using WebActivatorEx;
using BRAVATO.API;
using Swashbuckle.Application;
using System.Linq;
using Swashbuckle.Swagger;
using System.Web.Http.Description;

[assembly: PreApplicationStartMethod(typeof(SwaggerConfig), "Register")]

namespace BRAVATO.API
{
    public class SwaggerConfig
    {
        public static void Register()
        {
           var thisAssembly = typeof(SwaggerConfig).Assembly;

            GlobalConfiguration.Configuration
                .EnableSwagger(c =>
                {
                    // When two actions share a path and method, only the first description is
                    // kept, so generation does not fail.
                    c.ResolveConflictingActions(apiDescriptions => apiDescriptions.First());
                    c.SingleApiVersion("v1", "BRAVATO.API");
                    c.ApiKey("apiKey")
                    .Description("API Key Authentication")
                    .Name("Authorization")
                    .In("header");
                })
                .EnableSwaggerUi(c => {
                    c.EnableApiKeySupport("Authorization", "header");
                });
        }
    }
}
