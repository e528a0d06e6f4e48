/*
 * Registers HtmlStackService with the Autofac container so that each request gets its own
 * instance.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin.Html.Services;

namespace ElbeRix.Portal.PortletPlugin.Html
{
    public class HtmlPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<HtmlStackService>().InstancePerRequest();
        }
    }
}
