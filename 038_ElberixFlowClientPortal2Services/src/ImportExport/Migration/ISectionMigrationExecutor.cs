/*
 * Declares mapping a list of section exports into one list of Portal2 portlet container DTOs.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;

public interface ISectionMigrationExecutor
{
    IList<Portal2.Dto.ImportExport.PortletContainerExportDto> Map(IList<ExportDto<SectionExportDto>> tabs);
}
