using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using System.Web.Mvc;

namespace BRAVATO.API
{
    /// <summary>
    /// The web application. Startup (the OWIN sign-in) runs through the Owin library's module and
    /// SwaggerConfig through WebActivatorEx, both before Application_Start.
    /// </summary>
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // The resolver is replaced before Configure runs WebApiConfig.Register and finishes
            // setup, so the controller lookup built there already sees only this assembly.
            GlobalConfiguration.Configuration.Services.Replace(typeof(IAssembliesResolver), new ControllerAssemblies());
            GlobalConfiguration.Configure(WebApiConfig.Register);
            UnityConfig.RegisterComponents();
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
        }

        /// <summary>
        /// Web API looks for the controllers in this assembly only: looking over the types of every assembly in bin/
        /// crashes Mono 6.8 on some of them (ZstdSharp's, which SharpCompress brings).
        /// </summary>
        private class ControllerAssemblies : IAssembliesResolver
        {
            public ICollection<Assembly> GetAssemblies()
            {
                // A controller in any other assembly in bin/ is never found.
                return new[] { typeof(WebApiApplication).Assembly };
            }
        }
    }
}
