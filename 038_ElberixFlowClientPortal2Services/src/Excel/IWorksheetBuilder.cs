/*
 * Declares conversion both ways between data source results and an EPPlus ExcelPackage. Build
 * writes a paginable result into the package, and GetData reads a result back out of one.
 */
using OfficeOpenXml;

using System.Collections.Generic;
using System.Globalization;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;

namespace Elberix.Flow.Client.Portal2.Services.Excel
{
    public interface IWorksheetBuilder
    {
        /// <summary>
        /// Column configuration and UI culture default to null, so a caller may pass only the
        /// hidden and excluded column names.
        /// </summary>
        void Build(ExcelPackage pck, PaginableDataSourceExecutionResultDto dataSourceExecutionResult, IEnumerable<string> hiddenColumns, IEnumerable<string> excludedColumns, IEnumerable<ColumnConfiguration> columnsConfiguration = null, CultureInfo currentUiCulture = null);
        DataSourceExecutionResultDto GetData(ExcelPackage pck);
    }
}
