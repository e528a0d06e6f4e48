/*
 * Adds the table plugin's export executors and Excel service to an Autofac container builder so
 * the container can resolve them.
 */
using Autofac;
using ElbeRix.Portal.PortletPlugin.Table.DataSourceExecutors;
using ElbeRix.Portal.PortletPlugin.Table.Services;

namespace ElbeRix.Portal.PortletPlugin.Table
{
    public class TablePlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            // With no lifetime or interface specified, Autofac's default applies: each type is
            // resolvable as itself, and every resolve creates a new instance.
            builder.RegisterType<TableExportQueryExecutor>();
            builder.RegisterType<TableExportWorkflowExecutor>();
            builder.RegisterType<TableExcelService>();
        }
    }
}
