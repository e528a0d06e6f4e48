/*
 * Copies TasksDataSourceType into DataSourceType in the JSON configuration of every Gantt portlet
 * and then every Scheduler portlet. The two portlet types have their own configuration classes, so
 * each gets a separate loop with its own repository query. The old TasksDataSourceType value is
 * left in place next to the copy.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    using System;
    using System.Linq;
    using DAL.Repositories;
    using Misc.NcJsonConverter;
    using Plugins.Gantt;
    using Plugins.Interfaces;
    using Plugins.PluginConfiguration;
    using Plugins.Scheduler;

    public class Migration1620292717 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1620292717;

        public Migration1620292717(IPortalUnitOfWork portalUnitOfWork, INcJsonConverter converter)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public void Execute()
        {
            // Only portlets whose type is exactly "Gantt" are handled in this loop.
            foreach (DAL.Entities.Portlet portlet in this.portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "Gantt"))
            {
                var configuration = this.converter.DeserializeObject<GanttConfiguration>(portlet.Configuration);
                // For example, a configuration whose TasksDataSourceType holds some value ends up
                // with that same value in both fields.
                configuration.DataSourceType = configuration.TasksDataSourceType;
                portlet.Configuration = this.converter.SerializeObject(configuration);
            }

            // Scheduler portlets are read as SchedulerConfiguration, which has its own pair of
            // data source fields.
            foreach (DAL.Entities.Portlet portlet in this.portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "Scheduler"))
            {
                var configuration = this.converter.DeserializeObject<SchedulerConfiguration>(portlet.Configuration);
                // Any value that DataSourceType held before is overwritten.
                configuration.DataSourceType = configuration.TasksDataSourceType;
                portlet.Configuration = this.converter.SerializeObject(configuration);
            }
        }
    }
}
