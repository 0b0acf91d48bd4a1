/*
 * Builds the Unity container that maps each configuration, validation and XML-parsing interface to
 * its implementation and makes it Web API's dependency resolver, so controllers get these services
 * through constructor injection. RegisterComponents must run before requests arrive, or the
 * resolver is not in place.
 */
using Unity;
using Unity.WebApi;
using System.Web.Http;
using BRAVATO.ConfigurationManager;
using BRAVATO.API.CoreFeatures;
using BRAVATO.API.DB_Models;
using Ralvibex.OutboundEmailValidation.BL;
using BRAVATO.API.Models;

namespace BRAVATO.API
{
    public static class UnityConfig
    {
        public static void RegisterComponents()
        {
            var container = new UnityContainer();

            #region InOut Service Dependecy Registrations

            // RegisterType without a lifetime manager gives a new instance on every resolve, so no
            // state is shared between requests through these services.
            container.RegisterType<IAppConfiguration, AppConfiguration>();
            container.RegisterType<IEmailValidator, EmailValidator>();
            container.RegisterType<IEmailValidationManager, EmailValidationManager>();
            container.RegisterType<IRecipientValidation, RecipientValidation>();
            container.RegisterType<ISubjectValidation, SubjectValidation>();
            container.RegisterType<IBodyValidation, BodyValidation>();
            container.RegisterType<IAttachmentValidation, AttachmentValidation>();
            container.RegisterType<IXMLParser, XMLParser>();

            GlobalConfiguration.Configuration.DependencyResolver = new UnityDependencyResolver(container);

            #endregion
        }
    }
}
