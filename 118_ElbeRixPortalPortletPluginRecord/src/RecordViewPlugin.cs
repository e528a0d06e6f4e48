/*
 * Registers the record view stack service with Autofac when the portal registers this plugin.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin.RecordView.Services;

namespace ElbeRix.Portal.PortletPlugin.RecordView
{
    public class RecordViewPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            // Resolutions within one web request share a single instance of the service.
            builder.RegisterType<RecordViewStackService>()
                .InstancePerRequest();
        }
    }
}
