using System.Linq;
using System.Reflection;
using System.Web.Compilation;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Portal.Web.Common.Ioc;
using ElbeRix.Portal.Web.Misc;
using NServiceKit.ServiceHost;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Portal.Web
{
    /// <summary>
    /// The portal's NServiceKit host: its own services, the Flow web client's (058) and the plug-ins', built from the
    /// Bootstrapper's container through 062's Autofac adapter; each call runs through the PortalServiceRunner.
    /// </summary>
    public class AppHost : AppHostBase
    {
        public AppHost() : base("Portal", new[] { typeof(AppHost).Assembly, typeof(WebExecutionService).Assembly }
            .Concat(BuildManager.GetReferencedAssemblies().Cast<Assembly>().Where(x => x.FullName.StartsWith("ElbeRix.Portal.PortletPlugin"))).ToArray())
        {
        }

        public override void Configure(Funq.Container container)
        {
            this.UseAutofac(Bootstrapper.Container);
        }

        public override ServiceRunner<TRequest> CreateServiceRunner<TRequest>(ActionContext actionContext)
        {
            return new PortalServiceRunner<TRequest>(this, actionContext);
        }
    }
}
