// Stand-in for Unity.WebAPI, which is not served here: the UnityDependencyResolver that UnityConfig.cs (003)
// hands to Web API, over the Unity 5.11 container. Types the container cannot build give null, as Web API
// expects, so that it falls back to its own services; concrete classes such as controllers are built with
// their constructor dependencies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;
using Unity;

namespace Unity.WebApi
{
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer container;

        public UnityDependencyResolver(IUnityContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public object GetService(Type serviceType)
        {
            if ((serviceType.IsInterface || serviceType.IsAbstract) && !container.IsRegistered(serviceType))
                return null;
            try { return container.Resolve(serviceType); }
            catch (ResolutionFailedException) { return null; }
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            try { return container.ResolveAll(serviceType).ToList(); }
            catch (ResolutionFailedException) { return Enumerable.Empty<object>(); }
        }

        /// <summary>A child container for one request; disposing it disposes what it built.</summary>
        public IDependencyScope BeginScope() => new UnityDependencyResolver(container.CreateChildContainer());

        public void Dispose() => container.Dispose();
    }
}
