/*
 * Declares mapping a sequence of Portal portlet exports into a list of Portal2 portlet export
 * DTOs.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public interface IPortletMigrationExecutor
    {
        IList<Portal2.Dto.ImportExport.PortletExportDto> Map(IEnumerable<ExportDto<Portal.Dto.ImportExport.PortletExportDto>> dataChildren);
    }
}
