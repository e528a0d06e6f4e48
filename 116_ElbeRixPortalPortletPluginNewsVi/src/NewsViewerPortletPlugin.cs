/*
 * Registers the news and comment services with Autofac, each created once per request lifetime
 * scope. Resolving them outside such a scope fails.
 */
using Autofac;
using Autofac.Builder;
using ElbeRix.Portal.PortletPlugin.NewsViewer.StackServices;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer
{
    public class NewsViewerPortletPlugin : IPortletPlugin {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<NewsViewerStackService>().InstancePerRequest();
            builder.RegisterType<CommentStackService>().InstancePerRequest();
        }
    }
}
