/*
 * Maps one Portal portlet export by asking the factory for a mapper chosen from that export, then
 * running the mapper's Map. Any null result is dropped later by PortletMigrationExecutor.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets;
using Portal1Dto = Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class PortletMigrationService : IPortletMigrationService
    {
        private readonly IPortletMigrationMapperFactory portletMigrationMapperFactory;

        public PortletMigrationService(IPortletMigrationMapperFactory portletMigrationMapperFactory)
        {
            this.portletMigrationMapperFactory = portletMigrationMapperFactory;
        }

        public PortletExportDto Map(Portal1Dto.ExportDto<Portal1Dto.PortletExportDto> exportDto)
        {
            // The export goes only to GetPortletMapper, and Map takes no arguments, so the mapper
            // the factory returns has to carry the data it converts.
            return portletMigrationMapperFactory.GetPortletMapper(exportDto).Map();
        }
    }
}
