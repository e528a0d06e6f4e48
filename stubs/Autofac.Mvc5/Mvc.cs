// Stand-in for Autofac's ASP.NET MVC 5 integration (Autofac.Mvc5 is not served here): controllers registered
// per request, and the MVC dependency resolver that opens one lifetime scope (tagged as the request scope)
// per web request, kept in the request's items and disposed when the request ends (RequestLifetimeHttpModule).
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Autofac.Builder;
using Autofac.Features.Scanning;
using Autofac.Core.Lifetime;

namespace Autofac.Integration.Mvc
{
    public static class RegistrationExtensions
    {
        /// <summary>Registers each controller of the assemblies as itself, one instance per request.</summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterControllers(this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("Controller", StringComparison.Ordinal))
                .InstancePerRequest();
        }
    }

    public class AutofacDependencyResolver : IDependencyResolver
    {
        private static readonly object ScopeKey = typeof(AutofacDependencyResolver);

        public AutofacDependencyResolver(ILifetimeScope container)
        {
            ApplicationContainer = container ?? throw new ArgumentNullException(nameof(container));
        }

        /// <summary>The resolver MVC was given, if it is this one.</summary>
        public static AutofacDependencyResolver Current => DependencyResolver.Current as AutofacDependencyResolver;

        public ILifetimeScope ApplicationContainer { get; }

        /// <summary>The current request's scope, opened on first use; outside a request, the container itself.</summary>
        public ILifetimeScope RequestLifetimeScope
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                {
                    return ApplicationContainer;
                }
                if (!(context.Items[ScopeKey] is ILifetimeScope scope))
                {
                    context.Items[ScopeKey] = scope = ApplicationContainer.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag);
                }
                return scope;
            }
        }

        public object GetService(Type serviceType) => RequestLifetimeScope.ResolveOptional(serviceType);

        public IEnumerable<object> GetServices(Type serviceType) =>
            (IEnumerable<object>)RequestLifetimeScope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType));

        internal static void EndRequest(HttpContext context)
        {
            (context.Items[ScopeKey] as ILifetimeScope)?.Dispose();
            context.Items.Remove(ScopeKey);
        }
    }

    /// <summary>Disposes the request's scope when the request ends (list it among the application's modules).</summary>
    public class RequestLifetimeHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.EndRequest += (sender, e) => AutofacDependencyResolver.EndRequest(((HttpApplication)sender).Context);
        }

        public void Dispose()
        {
        }
    }
}
