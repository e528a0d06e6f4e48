/*
 * Registers the chart plugin's parts with Autofac: every Web API controller in this assembly,
 * ChartService, ChartUnitOfWork, and every type implementing IChartPluginMigration.
 */
using System.Reflection;
using Autofac;
using Autofac.Integration.WebApi;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.Migrations;
using ElbeRix.Portal.PortletPlugin.Chart.Services;

namespace ElbeRix.Portal.PortletPlugin.Chart
{
    public class ChartPlugin : IPortletPlugin
    {
        void IPortletPlugin.Register(ContainerBuilder builder)
        {
            builder.RegisterApiControllers(Assembly.GetExecutingAssembly());

            builder.RegisterType<ChartService>();
            builder.RegisterType<ChartUnitOfWork>();
            // Each migration is exposed as its interfaces, one per lifetime scope. This is how
            // ChartPluginPackage receives them all as IEnumerable<IChartPluginMigration>.
            builder.RegisterAssemblyTypes(Assembly.GetExecutingAssembly())
                .Where(t => typeof (IChartPluginMigration).IsAssignableFrom(t))
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();
        }
    }
}
