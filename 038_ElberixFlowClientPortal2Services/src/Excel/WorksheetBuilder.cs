/*
 * Converts tabular data source results to and from an EPPlus workbook. Build adds a worksheet
 * named Results and writes a bold grey header row from the result headers. It then fills the data
 * rows, either as raw values or, when column configuration is given, through SetColumnsValue,
 * which formats values by editor type. Last, it hides and deletes columns whose header ColumnCode
 * matches. Both steps take header positions, so their indexes refer to the layout as first
 * written. GetData reads the first worksheet back, turning row 1 text into column codes and each
 * later row into text values keyed by them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Elberix.Flow.Client.Portal2.Services.Excel
{
    public class WorksheetBuilder : IWorksheetBuilder
    {
        /// <summary>
        /// Headers go to row 1 and data from row 2 down. Hidden and excluded columns are matched
        /// against header ColumnCode, not against the ColumnDescription written to the sheet.
        /// currentUiCulture is only used on the configured path.
        /// </summary>
        public void Build(ExcelPackage pck, PaginableDataSourceExecutionResultDto dataSourceExecutionResult, IEnumerable<string> hiddenColumns, IEnumerable<string> excludedColumns, IEnumerable<ColumnConfiguration> columnsConfiguration = null, CultureInfo currentUiCulture = null)
        {
            var ws = pck.Workbook.Worksheets.Add("Results");

            // With a Total of 0 the package still gets a Results sheet, but with no header row.
            if (dataSourceExecutionResult.Total == 0)
            {
                return;
            }

            var columnIndex = 0;

            foreach (var header in dataSourceExecutionResult.Headers)
            {
                // EPPlus cells are 1-based, so the index is raised before use and the first header
                // lands in column 1.
                columnIndex++;
                ws.Cells[1, columnIndex].Value = header.ColumnDescription;
                ws.Column(columnIndex).Width = 40;
                ws.Cells[1, columnIndex].Style.Font.Bold = true;
                ws.Cells[1, columnIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[1, columnIndex].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                ws.Cells[1, columnIndex].Style.Font.Color.SetColor(Color.Black);
            }

            // Row 1 holds the headers, so the increment inside the loop puts the first data row at
            // 2.
            int rowIdx = 1;
            if (columnsConfiguration == null)
            {
                foreach (var row in dataSourceExecutionResult.Rows)
                {
                    // Values are placed by their position in the row, not matched to header codes,
                    // so each row must list its cells in header order.
                    var rowValues = row.Select(x => x.Value).ToList();
                    rowIdx++;

                    int colIdx = 0;
                    foreach (var rv in rowValues)
                    {
                        colIdx++;
                        ws.Cells[rowIdx, colIdx].Value = rv;
                    }
                }
            }
            else
            {
                // This path places cells by position as well, keeping its own row counter that
                // starts at 2.
                SetColumnsValue(dataSourceExecutionResult, columnsConfiguration, ws, currentUiCulture);
            }

            if (hiddenColumns != null)
            {
                foreach (var hiddenColumn in hiddenColumns)
                {
                    // FindIndex gives -1 when nothing matches, so adding 1 yields a 1-based
                    // column, or 0 for not found. Example: a code at header index 2 hides column
                    // 3.
                    var columnId = dataSourceExecutionResult.Headers.FindIndex(x => x.ColumnCode == hiddenColumn) + 1;
                    if (columnId == 0)
                    {
                        continue;
                    }
                    ws.Column(columnId).Hidden = true;
                }
            }

            if (excludedColumns != null)
            {
                // Deletions run from the rightmost column down; a column not found is skipped.
                var indexesToRemove = excludedColumns
                    .Select(excludedColumn => dataSourceExecutionResult.Headers.FindIndex(x => x.ColumnCode == excludedColumn) + 1)
                    .Where(i => i > 0)
                    .OrderByDescending(i => i);

                // Deleting right to left keeps the pending indexes valid. Example: for columns 2
                // and 5, deleting 2 first would shift the old column 5 into position 4.
                foreach (var index in indexesToRemove)
                {
                    ws.DeleteColumn(index);
                }
            }
        }

        /// <summary>
        /// Needs a sheet with at least one cell, because EPPlus returns a null Dimension for an
        /// empty worksheet.
        /// </summary>
        public DataSourceExecutionResultDto GetData(ExcelPackage pck)
        {
            var dto = new DataSourceExecutionResultDto();
            var ws = pck.Workbook.Worksheets.First();

            for (var col = 1; col <= ws.Dimension.End.Column; col++)
            {
                // Text is the displayed string, so a sheet made by Build yields its column
                // descriptions here as codes.
                dto.Headers.Add(new HeaderDto { ColumnCode = ws.Cells[1, col].Text });
            }


            for (var row = 2; row <= ws.Dimension.End.Row; row++)
            {
                var valuesByRow = new RowDto();

                for (var column = 1; column <= ws.Dimension.End.Column; column++)
                {
                    // Each value is the cell's formatted text. Example: a numeric 3 under format
                    // 0.00 reads back as "3.00".
                    valuesByRow.Add(dto.Headers[column - 1].ColumnCode, ws.Cells[row, column].Text);
                }

                dto.Rows.Add(valuesByRow);
            }

            return dto;
        }

        /// <summary>
        /// Writes data rows from row 2, choosing a format by looking up each cell's key among the
        /// configuration Names. Cells are still placed by their position in the row.
        /// </summary>
        private void SetColumnsValue(PaginableDataSourceExecutionResultDto dataSourceExecutionResult, IEnumerable<ColumnConfiguration> columnsConfiguration, ExcelWorksheet ws, CultureInfo currentUiCulture)
        {
            // Enum.Parse throws on a DataType that is not an EditorType name, and ToDictionary
            // throws on repeated Names, so either one aborts the whole export.
            var columnsDataType = columnsConfiguration.ToDictionary(x => x.Name, x => (EditorType)Enum.Parse(typeof(EditorType), x.DataType));
            var columnsPrecision = columnsConfiguration.ToDictionary(x => x.Name, x => x.Precision);

            int rowIdx = 2;
            foreach (var row in dataSourceExecutionResult.Rows)
            {
                int colIdx = 1;
                foreach (var cell in row)
                {
                    if (cell.Value != null)
                    {
                        // Keys with no configuration entry fall through to plain text.
                        if (columnsDataType.ContainsKey(cell.Key) && cell.Value != null)
                        {
                            if (columnsDataType[cell.Key] == EditorType.DateTime)
                            {
                                // Parsing uses the current culture, and output uses the G pattern
                                // of currentUiCulture, or the current culture when that is null.
                                // Text that cannot be parsed leaves an empty string. The cell
                                // stores text rather than an Excel date, so it is right-aligned
                                // explicitly.
                                ws.Cells[rowIdx, colIdx].Value = DateTime.TryParse(cell.Value.ToString(), out var dt) ? DateTime.Parse(cell.Value.ToString()).ToString("G", currentUiCulture) : string.Empty;
                                ws.Cells[rowIdx, colIdx].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDataType[cell.Key] == EditorType.Date)
                            {
                                // Same as the date-time case, but with the short date pattern d.
                                ws.Cells[rowIdx, colIdx].Value = DateTime.TryParse(cell.Value.ToString(), out var dt) ? DateTime.Parse(cell.Value.ToString()).ToString("d", currentUiCulture) : string.Empty;
                                ws.Cells[rowIdx, colIdx].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDataType[cell.Key] == EditorType.Time)
                            {
                                // Same again, with the long time pattern T.
                                ws.Cells[rowIdx, colIdx].Value = DateTime.TryParse(cell.Value.ToString(), out var dt) ? DateTime.Parse(cell.Value.ToString()).ToString("T", currentUiCulture) : string.Empty;
                                ws.Cells[rowIdx, colIdx].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDataType[cell.Key] == EditorType.Numeric)
                            {
                                // A column with no precision entry keeps 0 here and so gets the
                                // two-decimal fallback.
                                var precision = 0;
                                if (columnsPrecision.ContainsKey(cell.Key))
                                {
                                    precision = columnsPrecision[cell.Key];
                                }

                                // Excel format codes always use "." as the decimal separator.
                                // Example: precision 3 gives
                                // "0.000".
                                var numberfmt = "0.";

                                if (precision > 0)
                                {
                                    for (int k = 0; k < precision; k++)
                                        numberfmt += "0";
                                }
                                else
                                {
                                    // Zero or negative precision gives "0.00".
                                    numberfmt += "00";
                                }

                                // The original value is stored, not the parsed decimal. If it is a
                                // string, Excel keeps it as text and the number format has no
                                // visible effect. Values that do not parse become an empty string.
                                ws.Cells[rowIdx, colIdx].Value = decimal.TryParse(cell.Value.ToString(), out decimal d) ? cell.Value : string.Empty;
                                ws.Cells[rowIdx, colIdx].Style.Numberformat.Format = numberfmt;
                                ws.Cells[rowIdx, colIdx].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDataType[cell.Key] == EditorType.Checkbox)
                            {
                                // The checkbox value is stored as it is, without conversion to
                                // text.
                                ws.Cells[rowIdx, colIdx].Value = cell.Value;
                                ws.Cells[rowIdx, colIdx].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else
                            {
                                ws.Cells[rowIdx, colIdx].Value = cell.Value.ToString();
                            }
                        }
                        else
                        {
                            ws.Cells[rowIdx, colIdx].Value = cell.Value.ToString();
                        }
                    }
                    // The column also advances for null cells, which keeps later cells aligned
                    // with their headers.
                    colIdx++;
                }
                rowIdx++;
            }
        }
    }
}
