/*
 * Declares mapping one Portal portlet container export to its Portal2 form for a given SwitchSize
 * value.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;

public interface IPortletContainerMigrationService
{
    Portal2.Dto.ImportExport.PortletContainerExportDto Map(ExportDto<Portal.Dto.ImportExport.PortletContainerExportDto> cont, SwitchSize size);
}
