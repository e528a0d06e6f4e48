/*
 * Declares choosing a portlet migration mapper for a given Portal portlet export.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets
{
    public interface IPortletMigrationMapperFactory
    {
        IPortletMigrationMapper GetPortletMapper(ExportDto<PortletExportDto> exportDto);
    }
}
