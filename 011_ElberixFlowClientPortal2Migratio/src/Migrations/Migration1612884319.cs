/*
 * Sets DoubleClickTask to a new, empty Workflow on every Gantt portlet. Each configuration is
 * deserialized with the shared JSON converter, changed and serialized back onto the portlet.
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

    public class Migration1612884319 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1612884319;

        public Migration1612884319(IPortalUnitOfWork portalUnitOfWork, INcJsonConverter converter)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public void Execute()
        {
            // Only portlets whose type is exactly "Gantt" are touched.
            foreach (DAL.Entities.Portlet portlet in this.portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "Gantt"))
            {
                var configuration = this.converter.DeserializeObject<GanttConfiguration>(portlet.Configuration);
                // Any workflow already stored here is replaced, not merged.
                configuration.DoubleClickTask = new Workflow();
                // Serializing with the same converter that read the value keeps the stored format
                // consistent.
                portlet.Configuration = this.converter.SerializeObject(configuration);
            }
        }
    }
}
