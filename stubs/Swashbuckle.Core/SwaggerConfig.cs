// Stand-in for Swashbuckle.Core 5.x (Swashbuckle.Application), which is not served here: the options that
// SwaggerConfig.cs (003) sets. EnableSwagger maps swagger/docs/{apiVersion}, a Swagger 2.0 document built
// from Web API's ApiExplorer (Swashbuckle.Swagger.SwaggerGenerator); EnableSwaggerUi maps swagger/ui/index,
// a plain page that loads that document and lists (and can call) the operations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Swashbuckle.Swagger;

namespace Swashbuckle.Application
{
    public static class HttpConfigurationExtensions
    {
        public const string DefaultDocsRoute = "swagger/docs/{apiVersion}";
        public const string DefaultUiRoute = "swagger/ui/{*assetPath}";

        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration httpConfig, Action<SwaggerDocsConfig> configure = null)
            => EnableSwagger(httpConfig, DefaultDocsRoute, configure);

        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration httpConfig, string routeTemplate, Action<SwaggerDocsConfig> configure = null)
        {
            var config = new SwaggerDocsConfig();
            configure?.Invoke(config);
            httpConfig.Routes.MapHttpRoute("swagger_docs" + routeTemplate, routeTemplate, null,
                new { apiVersion = ".+" }, new SwaggerDocsHandler(config));
            return new SwaggerEnabledConfiguration(httpConfig, routeTemplate, config);
        }
    }

    public class SwaggerDocsConfig
    {
        internal string Version = "v1", Title = "API";
        internal Func<IEnumerable<ApiDescription>, ApiDescription> ConflictResolver;
        internal readonly List<ApiKeySchemeBuilder> ApiKeys = new List<ApiKeySchemeBuilder>();

        /// <summary>Picks one action where several share a path and HTTP method.</summary>
        public void ResolveConflictingActions(Func<IEnumerable<ApiDescription>, ApiDescription> conflictingActionsResolver)
            => ConflictResolver = conflictingActionsResolver;

        /// <summary>
        /// The InfoBuilder returned here only holds the version and title; Swashbuckle's
        /// InfoBuilder also offers Description, TermsOfService, Contact and License.
        /// </summary>
        public InfoBuilder SingleApiVersion(string version, string title)
        {
            Version = version;
            Title = title;
            return new InfoBuilder(version, title);
        }

        public ApiKeySchemeBuilder ApiKey(string name)
        {
            var builder = new ApiKeySchemeBuilder(name);
            ApiKeys.Add(builder);
            return builder;
        }

        internal SwaggerGenerator Generator() => new SwaggerGenerator(Version, Title, ConflictResolver,
            ApiKeys.ToDictionary(k => k.SchemeName, k => new SecurityScheme("apiKey", k.SchemeDescription, k.KeyName, k.KeyIn)));
    }

    public class InfoBuilder
    {
        public InfoBuilder(string version, string title) { Version = version; Title = title; }
        public string Version { get; }
        public string Title { get; }
    }

    public class ApiKeySchemeBuilder
    {
        internal readonly string SchemeName;
        internal string SchemeDescription, KeyName, KeyIn;

        public ApiKeySchemeBuilder(string schemeName) { SchemeName = schemeName; }

        public ApiKeySchemeBuilder Description(string description) { SchemeDescription = description; return this; }
        /// <summary>The header or query parameter that carries the key.</summary>
        public ApiKeySchemeBuilder Name(string name) { KeyName = name; return this; }
        /// <summary>"header" or "query".</summary>
        public ApiKeySchemeBuilder In(string apiKeyIn) { KeyIn = apiKeyIn; return this; }
    }

    public class SwaggerEnabledConfiguration
    {
        private readonly HttpConfiguration httpConfig;
        private readonly string docsRoute;
        private readonly SwaggerDocsConfig docsConfig;

        public SwaggerEnabledConfiguration(HttpConfiguration httpConfig, string docsRoute, SwaggerDocsConfig docsConfig)
        {
            this.httpConfig = httpConfig;
            this.docsRoute = docsRoute;
            this.docsConfig = docsConfig;
        }

        public void EnableSwaggerUi(Action<SwaggerUiConfig> configure = null) => EnableSwaggerUi(HttpConfigurationExtensions.DefaultUiRoute, configure);

        public void EnableSwaggerUi(string routeTemplate, Action<SwaggerUiConfig> configure = null)
        {
            var config = new SwaggerUiConfig(docsRoute.Replace("{apiVersion}", docsConfig.Version));
            configure?.Invoke(config);
            var handler = new SwaggerUiHandler(config);
            httpConfig.Routes.MapHttpRoute("swagger_ui" + routeTemplate, routeTemplate, null, null, handler);
            if (routeTemplate == HttpConfigurationExtensions.DefaultUiRoute)
                httpConfig.Routes.MapHttpRoute("swagger_ui_shortcut", "swagger", null, null, handler);
        }
    }

    public class SwaggerUiConfig
    {
        internal readonly string DocsPath;
        internal string ApiKeyName, ApiKeyIn;

        public SwaggerUiConfig(string docsPath) { DocsPath = docsPath; }

        /// <summary>The page asks for a key and sends it in this header or query parameter.</summary>
        public void EnableApiKeySupport(string name, string apiKeyIn)
        {
            ApiKeyName = name;
            ApiKeyIn = apiKeyIn;
        }
    }

    internal class SwaggerDocsHandler : HttpMessageHandler
    {
        private readonly SwaggerDocsConfig config;

        public SwaggerDocsHandler(SwaggerDocsConfig config) { this.config = config; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            string version = request.GetRouteData().Values["apiVersion"] as string;
            if (version != config.Version)
                return Task.FromResult(request.CreateErrorResponse(HttpStatusCode.NotFound, "Unknown API version: " + version));
            string json = config.Generator().GetSwagger(request).ToString();
            return Task.FromResult(new HttpResponseMessage { Content = new StringContent(json, Encoding.UTF8, "application/json") });
        }
    }

    internal class SwaggerUiHandler : HttpMessageHandler
    {
        private readonly SwaggerUiConfig config;

        public SwaggerUiHandler(SwaggerUiConfig config) { this.config = config; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            string root = request.GetRequestContext()?.VirtualPathRoot ?? "/";
            if (!root.EndsWith("/")) root += "/";
            string asset = request.GetRouteData().Values["assetPath"] as string;
            if (string.IsNullOrEmpty(asset))
            {
                var redirect = request.CreateResponse(HttpStatusCode.MovedPermanently);
                redirect.Headers.Location = new Uri(root + "swagger/ui/index", UriKind.Relative);
                return Task.FromResult(redirect);
            }
            // Only the index page is answered; Swashbuckle also serves swagger-ui's scripts,
            // styles and images under this route, so any other asset path gets 404 here.
            if (asset != "index" && asset != "index.html")
                return Task.FromResult(request.CreateErrorResponse(HttpStatusCode.NotFound, "No such page: " + asset));
            // The page comes from SwaggerUiPage rather than from the swagger-ui files that
            // Swashbuckle embeds and serves, so swagger-ui's own look and options do not apply.
            string page = SwaggerUiPage.Html(root + config.DocsPath, root, config.ApiKeyName, config.ApiKeyIn);
            return Task.FromResult(new HttpResponseMessage { Content = new StringContent(page, Encoding.UTF8, "text/html") });
        }
    }
}
