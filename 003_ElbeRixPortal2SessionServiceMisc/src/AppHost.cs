using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Portal.Web.Common.Ioc;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    /// <summary>
    /// The session service's NServiceKit host: 058's web services and this service's own, built from
    /// the Bootstrapper's container through 062's Autofac adapter.
    /// </summary>
    public class AppHost : AppHostBase
    {
        public AppHost() : base("Portal2 session service", typeof(WebExecutionService).Assembly, typeof(AppHost).Assembly)
        {
        }

        public override void Configure(Funq.Container container)
        {
            Bootstrapper.Create();
            this.UseAutofac(Bootstrapper.Container);
        }
    }
}
