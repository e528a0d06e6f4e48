// Stand-in for Autofac's Web API 2 integration (Autofac.WebApi2, not served here): the registration of a
// plug-in's or host's API controllers and the dependency resolver that resolves them, each request in a
// lifetime scope of its own tagged as the request scope (so InstancePerRequest components resolve there).
using System.Reflection;
using System.Web.Http.Controllers;
using System.Web.Http.Dependencies;
using Autofac.Builder;
using Autofac.Core.Lifetime;
using Autofac.Features.Scanning;

namespace Autofac.Integration.WebApi
{
    public static class RegistrationExtensions
    {
        /// <summary>Registers every concrete Web API controller (an IHttpController named "...Controller") of the assemblies, one per request.</summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterApiControllers(this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IHttpController).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("Controller", StringComparison.Ordinal))
                .InstancePerRequest();
        }
    }

    /// <summary>Web API's dependency resolver on an Autofac container.</summary>
    public class AutofacWebApiDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope _container;
        private readonly Scope _root;

        public AutofacWebApiDependencyResolver(ILifetimeScope container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            _root = new Scope(container, false);
        }

        public ILifetimeScope Container => _container;

        public object GetService(Type serviceType) => _root.GetService(serviceType);

        public IEnumerable<object> GetServices(Type serviceType) => _root.GetServices(serviceType);

        /// <summary>The scope of one request: the request message can be resolved in it.</summary>
        public IDependencyScope BeginScope() => new Scope(_container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag), true);

        public void Dispose() => _root.Dispose();

        private sealed class Scope : IDependencyScope
        {
            private readonly ILifetimeScope _scope;
            private readonly bool _owned;

            public Scope(ILifetimeScope scope, bool owned)
            {
                _scope = scope;
                _owned = owned;
            }

            public object GetService(Type serviceType) => _scope.ResolveOptional(serviceType);

            public IEnumerable<object> GetServices(Type serviceType)
            {
                var all = typeof(IEnumerable<>).MakeGenericType(serviceType);
                return _scope.IsRegistered(serviceType) ? (IEnumerable<object>)_scope.Resolve(all) : Enumerable.Empty<object>();
            }

            public void Dispose()
            {
                if (_owned)
                {
                    _scope.Dispose();
                }
            }
        }
    }
}
