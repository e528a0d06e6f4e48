/*
 * Contracts for a plug-in that registers its services into an Autofac container builder, and for
 * an executor that installs packages.
 */
using Autofac;

namespace ElbeRix.Portal.PortletPlugin
{
    public interface IPortletPlugin
    {
        void Register(ContainerBuilder builder);
    }

    public interface IPluginPackageExecutor
    {
        void Install();
    }
}
