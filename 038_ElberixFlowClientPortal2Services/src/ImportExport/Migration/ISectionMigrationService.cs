/*
 * Declares mapping one section export to a list of Portal2 portlet containers, so one section can
 * yield several.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;

public interface ISectionMigrationService
{
    IList<Portal2.Dto.ImportExport.PortletContainerExportDto> Map(ExportDto<SectionExportDto> tab);
}
