/*
 * Declares mapping one wrapped Portal portlet export to one Portal2 portlet export DTO.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public interface IPortletMigrationService
    {
        Portal2.Dto.ImportExport.PortletExportDto Map(ExportDto<Portal.Dto.ImportExport.PortletExportDto> exportDto);
    }
}
