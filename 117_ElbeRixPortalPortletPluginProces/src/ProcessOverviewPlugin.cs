/*
 * Implements the portlet plugin interface, but its registration adds nothing to the Autofac
 * container.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview
{
    public class ProcessOverviewPlugin : IPortletPlugin
    {
        void IPortletPlugin.Register(ContainerBuilder builder)
        {
        }
    }
}
