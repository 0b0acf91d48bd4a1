using System.Web;
using System.Web.Http;
using System.Web.Mvc;

namespace BRAVATO.API
{
    /// <summary>
    /// The web application. Startup (the OWIN sign-in) runs through the OWIN stand-in's module and
    /// SwaggerConfig through the WebActivatorEx stand-in, both before Application_Start.
    /// </summary>
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            UnityConfig.RegisterComponents();
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
        }
    }
}
