/*
 * Declares mapping a sequence of Portal portlet container exports into a list of Portal2 portlet
 * container export DTOs.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public interface IPortletContainerMigrationExecutor
    {
        IList<Portal2.Dto.ImportExport.PortletContainerExportDto> Map(IEnumerable<ExportDto<Portal.Dto.ImportExport.PortletContainerExportDto>> dataChildren);
    }
}
