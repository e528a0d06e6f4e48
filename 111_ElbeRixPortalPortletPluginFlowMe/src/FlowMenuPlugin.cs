/*
 * Hooks the flow menu into container setup, but Register adds nothing to the builder.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin.FlowMenu
{
    public class FlowMenuPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
        }
    }
}
