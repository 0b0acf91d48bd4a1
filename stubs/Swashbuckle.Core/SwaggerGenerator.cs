// Stand-in for Swashbuckle.Core 5.x (Swashbuckle.Swagger), which is not served here: builds the Swagger 2.0
// document of an API from Web API's ApiExplorer: its paths, the operations with their HTTP methods,
// parameters and response types, the definitions of the model types, and the security definitions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Description;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Swashbuckle.Swagger
{
    public class SecurityScheme
    {
        public SecurityScheme(string type, string description, string name, string @in)
        {
            Type = type; Description = description; Name = name; In = @in;
        }

        public string Type { get; }
        public string Description { get; }
        public string Name { get; }
        public string In { get; }
    }

    public class SwaggerGenerator
    {
        private readonly string version, title;
        private readonly Func<IEnumerable<ApiDescription>, ApiDescription> conflictResolver;
        private readonly IDictionary<string, SecurityScheme> securitySchemes;
        private readonly JObject definitions = new JObject();
        private readonly Dictionary<Type, string> definitionIds = new Dictionary<Type, string>();

        public SwaggerGenerator(string version, string title, Func<IEnumerable<ApiDescription>, ApiDescription> conflictResolver,
            IDictionary<string, SecurityScheme> securitySchemes)
        {
            this.version = version;
            this.title = title;
            this.conflictResolver = conflictResolver;
            this.securitySchemes = securitySchemes;
        }

        public JObject GetSwagger(HttpRequestMessage request)
        {
            HttpConfiguration configuration = request.GetConfiguration();
            string basePath = request.GetRequestContext()?.VirtualPathRoot ?? "/";
            var paths = new JObject();
            IEnumerable<ApiDescription> apis = configuration.Services.GetApiExplorer().ApiDescriptions
                .Where(api => api.ActionDescriptor != null && !(api.Route.Handler is HttpMessageHandler));
            foreach (var byPath in apis.GroupBy(api => "/" + api.RelativePath.Split('?')[0].TrimEnd('/')).OrderBy(g => g.Key))
            {
                var pathItem = new JObject();
                foreach (var byMethod in byPath.GroupBy(api => api.HttpMethod.Method.ToLowerInvariant()).OrderBy(g => g.Key))
                {
                    if (byMethod.Count() > 1 && conflictResolver == null)
                        throw new NotSupportedException("Several actions answer " + byMethod.Key.ToUpperInvariant() + " " + byPath.Key
                            + "; call ResolveConflictingActions to choose one.");
                    pathItem[byMethod.Key] = Operation(byMethod.Count() > 1 ? conflictResolver(byMethod) : byMethod.First());
                }
                paths[byPath.Key] = pathItem;
            }

            var document = new JObject
            {
                ["swagger"] = "2.0",
                ["info"] = new JObject { ["version"] = version, ["title"] = title },
                ["host"] = request.RequestUri.Authority,
                ["basePath"] = basePath,
                ["schemes"] = new JArray(request.RequestUri.Scheme),
                ["paths"] = paths,
                ["definitions"] = definitions,
            };
            if (securitySchemes.Count > 0)
                document["securityDefinitions"] = new JObject(securitySchemes.Select(s => new JProperty(s.Key, Scheme(s.Value))));
            return document;
        }

        private static JObject Scheme(SecurityScheme scheme)
        {
            var json = new JObject { ["type"] = scheme.Type };
            if (scheme.Description != null) json["description"] = scheme.Description;
            if (scheme.Name != null) json["name"] = scheme.Name;
            if (scheme.In != null) json["in"] = scheme.In;
            return json;
        }

        private JObject Operation(ApiDescription api)
        {
            string controller = api.ActionDescriptor.ControllerDescriptor.ControllerName;
            string template = api.Route.RouteTemplate;
            var operation = new JObject
            {
                ["tags"] = new JArray(controller),
                ["operationId"] = controller + "_" + api.ActionDescriptor.ActionName,
                ["consumes"] = new JArray(api.SupportedRequestBodyFormatters.SelectMany(f => f.SupportedMediaTypes).Select(m => m.MediaType).Distinct()),
                ["produces"] = new JArray(api.SupportedResponseFormatters.SelectMany(f => f.SupportedMediaTypes).Select(m => m.MediaType).Distinct()),
            };
            if (!string.IsNullOrEmpty(api.Documentation)) operation["summary"] = api.Documentation;

            var parameters = new JArray();
            foreach (ApiParameterDescription parameter in api.ParameterDescriptions)
            {
                Type type = parameter.ParameterDescriptor?.ParameterType ?? typeof(string);
                bool optional = parameter.ParameterDescriptor?.IsOptional ?? true;
                if (parameter.Source == ApiParameterSource.FromBody)
                {
                    parameters.Add(new JObject { ["name"] = parameter.Name, ["in"] = "body", ["required"] = !optional, ["schema"] = Schema(type) });
                }
                else if (parameter.Source == ApiParameterSource.FromUri)
                {
                    bool inPath = template.IndexOf("{" + parameter.Name + "}", StringComparison.OrdinalIgnoreCase) >= 0;
                    var json = new JObject { ["name"] = parameter.Name, ["in"] = inPath ? "path" : "query", ["required"] = inPath || !optional };
                    foreach (JProperty property in Schema(type).Properties())
                        json[property.Name] = property.Value;
                    parameters.Add(json);
                }
            }
            if (parameters.Count > 0) operation["parameters"] = parameters;
            string[] pathNames = parameters.Where(p => (string)p["in"] == "path").Select(p => (string)p["name"]).ToArray();
            if (pathNames.Length > 0)
                operation["operationId"] += "By" + string.Join("And", pathNames.Select(n => char.ToUpperInvariant(n[0]) + n.Substring(1)));

            Type responseType = api.ResponseDescription?.ResponseType ?? api.ResponseDescription?.DeclaredType;
            // Void actions get a 200 "OK" response here, where Swashbuckle 5 gives them 204 "No
            // Content".
            if (responseType == null || responseType == typeof(void) || typeof(IHttpActionResult).IsAssignableFrom(responseType)
                || typeof(HttpResponseMessage).IsAssignableFrom(responseType))
                operation["responses"] = new JObject { ["200"] = new JObject { ["description"] = "OK" } };
            else
                operation["responses"] = new JObject { ["200"] = new JObject { ["description"] = "OK", ["schema"] = Schema(responseType) } };
            if (api.ActionDescriptor.GetCustomAttributes<ObsoleteAttribute>().Any()) operation["deprecated"] = true;
            return operation;
        }

        /// <summary>The JSON schema of a type: inline for simple types and lists, a $ref into the definitions for classes.</summary>
        private JObject Schema(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(char)) return Simple("string");
            if (type == typeof(bool)) return Simple("boolean");
            if (type == typeof(int) || type == typeof(short) || type == typeof(byte) || type == typeof(sbyte) || type == typeof(ushort))
                return Simple("integer", "int32");
            if (type == typeof(long) || type == typeof(uint) || type == typeof(ulong)) return Simple("integer", "int64");
            if (type == typeof(float)) return Simple("number", "float");
            if (type == typeof(double) || type == typeof(decimal)) return Simple("number", "double");
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset)) return Simple("string", "date-time");
            if (type == typeof(Guid)) return Simple("string", "uuid");
            if (type == typeof(byte[])) return Simple("string", "byte");
            if (type.IsEnum)
            {
                var json = Simple("integer", "int32");
                json["enum"] = new JArray(Enum.GetValues(type).Cast<object>().Select(v => Convert.ToInt64(v)));
                return json;
            }
            Type dictionary = Interface(type, typeof(IDictionary<,>));
            if (dictionary != null)
                return new JObject { ["type"] = "object", ["additionalProperties"] = Schema(dictionary.GetGenericArguments()[1]) };
            Type enumerable = type.IsArray ? type : Interface(type, typeof(IEnumerable<>));
            if (enumerable != null)
                return new JObject { ["type"] = "array", ["items"] = Schema(type.IsArray ? type.GetElementType() : enumerable.GetGenericArguments()[0]) };
            if (type == typeof(object) || typeof(IEnumerable).IsAssignableFrom(type) || (type.Namespace ?? "").StartsWith("System"))
                return Simple("object");
            return new JObject { ["$ref"] = "#/definitions/" + Definition(type) };
        }

        private string Definition(Type type)
        {
            if (definitionIds.TryGetValue(type, out string id)) return id;
            id = FriendlyId(type);
            // When two types share a short id, such as Models.Item and Other.Item, the second one
            // takes its full name as id here, where Swashbuckle throws on conflicting schema ids
            // unless full type names are switched on.
            if (definitionIds.ContainsValue(id)) id = type.FullName;
            definitionIds[type] = id;
            definitions[id] = new JObject(); // taken before the properties, so that a type may refer to itself
            var properties = new JObject();
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || property.GetMethod == null || property.IsDefined(typeof(JsonIgnoreAttribute))) continue;
                string name = property.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? property.Name;
                properties[name] = Schema(property.PropertyType);
            }
            definitions[id] = new JObject { ["type"] = "object", ["properties"] = properties };
            return id;
        }

        private static string FriendlyId(Type type) => !type.IsGenericType ? type.Name
            : type.Name.Substring(0, type.Name.IndexOf('`')) + "[" + string.Join(",", type.GetGenericArguments().Select(FriendlyId)) + "]";

        private static Type Interface(Type type, Type generic) =>
            (type.IsInterface ? new[] { type }.Concat(type.GetInterfaces()) : type.GetInterfaces())
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == generic);

        private static JObject Simple(string type, string format = null)
        {
            var json = new JObject { ["type"] = type };
            if (format != null) json["format"] = format;
            return json;
        }
    }
}
