/*
 * Registers the row-to-node service under its interface, and the request handler with one instance
 * per request, in the Autofac container.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree
{
    using Autofac;
    using PortletPlugin.GenericTree.Services;
    using PortletPlugin.GenericTree.StackServices;

    public class GenericTreePlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<GenericTreeService>().As<IGenericTreeService>();
            builder.RegisterType<GenericTreeStackService>().InstancePerRequest();
        }
    }
}
