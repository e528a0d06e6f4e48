/*
 * Contract for rendering a paginated execution result as an Excel workbook, returned as bytes,
 * using the portlet's table column settings.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto;
using System.Globalization;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Table
{
    public interface ITableExcelService
    {
        byte[] Build(PaginableDataSourceExecutionResultDto paginableDataSourceExecutionResultDto, PortletDto portletDto, CultureInfo currentUiCulture);
    }
}
