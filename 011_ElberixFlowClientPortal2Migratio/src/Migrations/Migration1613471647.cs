/*
 * Sets DropTask to a new, empty Workflow on every Gantt portlet. It follows the same path as the
 * other Gantt migrations: deserialize with the shared converter, assign the field, then serialize
 * back onto the portlet.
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

    public class Migration1613471647 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1613471647;

        public Migration1613471647(IPortalUnitOfWork portalUnitOfWork, INcJsonConverter converter)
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
                // Any workflow already stored in DropTask is discarded.
                configuration.DropTask = new Workflow();
                portlet.Configuration = this.converter.SerializeObject(configuration);
            }
        }
    }
}
