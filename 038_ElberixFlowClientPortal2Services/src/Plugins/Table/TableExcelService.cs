/*
 * Exports a table portlet's execution result to an .xlsx workbook with EPPlus and returns the file
 * as bytes. Build reads the portlet's table configuration and writes a styled header row from the
 * result's headers. It then writes one worksheet row per result row, formatting each value by its
 * column's editor type and the UI culture. Both steps strip the "rnum" column from the passed
 * result itself, so the caller's DTO is changed.
 */
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Plugins.Table;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Table
{
    public class TableExcelService : ITableExcelService
    {
        private readonly INcJsonConverter converter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="converter"></param>
        public TableExcelService(INcJsonConverter converter)
        {
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public byte[] Build(PaginableDataSourceExecutionResultDto paginableDataSourceExecutionResultDto, PortletDto portletDto, CultureInfo currentUiCulture)
        {
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Results");

                // The portlet's JSON configuration supplies the column list, which is used both
                // for header display names and for per-column formatting.
                var configuration = converter.DeserializeObject<TableConfiguration>(portletDto.Configuration);
                var columnsConfiguration = configuration.ColumnsConfiguration.ToList();

                // The header is built first and removes the "rnum" header; BuildRows removes the
                // matching value from each row.
                BuildHeader(paginableDataSourceExecutionResultDto, ws, columnsConfiguration);

                BuildRows(paginableDataSourceExecutionResultDto, configuration, currentUiCulture, ws);

                return package.GetAsByteArray();
            }
        }

        private static void BuildRows(DataSourceExecutionResultDto dataSourceExecutionResultDto, TableConfiguration configuration, CultureInfo currentUiCulture, ExcelWorksheet ws)
        {
            // Keyed by column name. Duplicate names make ToDictionary throw, and a DataType that
            // is not an EditorType name makes Enum.Parse throw, before any row is written.
            var editorDictionary = configuration.ColumnsConfiguration.ToDictionary(x => x.Name, x => (EditorType)Enum.Parse(typeof(EditorType), x.DataType));
            var precisionDictionary = configuration.ColumnsConfiguration.ToDictionary(x => x.Name, x => x.Precision);

            // Row 1 holds the header, so data starts on worksheet row 2.
            int rn = 2;
            // Drops the row-number value from every row so the remaining values line up with the
            // headers, which had the same column removed.
            dataSourceExecutionResultDto.Rows.ForEach(x => x.Remove("rnum"));
            foreach (var row in dataSourceExecutionResultDto.Rows)
            {
                int cn = 1;
                // The column index comes from the item's position in the row, not from its key.
                // The first entry lands in column 1, the second in column 2, and so on, so each
                // row's key order must match the header order.
                foreach (var item in row)
                {
                    // A null value leaves the cell empty but still advances the column counter,
                    // which keeps later values aligned.
                    if (item.Value != null)
                    {
                        if (editorDictionary.ContainsKey(item.Key) && item.Value != null)
                        {
                            if (editorDictionary[item.Key] == EditorType.DateTime)
                            {
                                // Values that parse under the current culture are rewritten as
                                // text in the UI culture's general date and time pattern; values
                                // that do not parse become an empty string.
                                ws.Cells[rn, cn].Value = DateTime.TryParse(item.Value.ToString(), out DateTime result) ? DateTime.Parse(item.Value.ToString()).ToString("G", currentUiCulture) : string.Empty;
                                ws.Cells[rn, cn].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (editorDictionary[item.Key] == EditorType.Date)
                            {
                                // Same as above, using the short date pattern.
                                ws.Cells[rn, cn].Value = DateTime.TryParse(item.Value.ToString(), out DateTime result) ? DateTime.Parse(item.Value.ToString()).ToString("d", currentUiCulture) : string.Empty;
                                ws.Cells[rn, cn].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (editorDictionary[item.Key] == EditorType.Time)
                            {
                                // Same as above, using the long time pattern.
                                ws.Cells[rn, cn].Value = DateTime.TryParse(item.Value.ToString(), out DateTime result) ? DateTime.Parse(item.Value.ToString()).ToString("T", currentUiCulture) : string.Empty;
                                ws.Cells[rn, cn].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (editorDictionary[item.Key] == EditorType.Numeric)
                            {
                                // Precision comes from the column configuration. A precision of 0
                                // or a negative value falls back to two decimal places.
                                int decimalPlaces = 0;
                                if (precisionDictionary.ContainsKey(item.Key))
                                {
                                    decimalPlaces = precisionDictionary[item.Key];
                                }
                                // Example: precision 3 gives "##.000", so 12.5 is written as
                                // "12.500" with the UI culture's decimal separator; precision 0
                                // gives "##.00".
                                string format = "##.";

                                if (decimalPlaces > 0)
                                {
                                    for (int i = 0; i < decimalPlaces; i++)
                                    {
                                        format += "0";
                                    }
                                }
                                else
                                {
                                    format += "00";
                                }

                                // The cell receives text, not a number. A value that fails decimal
                                // parsing becomes an empty string.
                                ws.Cells[rn, cn].Value = decimal.TryParse(item.Value.ToString(), out decimal valueDecimal) ? Convert.ToDecimal(item.Value).ToString(format, currentUiCulture) : string.Empty;
                                ws.Cells[rn, cn].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (editorDictionary[item.Key] == EditorType.Text)
                            {
                                // Text values are stored as the original object and right-aligned.
                                ws.Cells[rn, cn].Value = item.Value;
                                ws.Cells[rn, cn].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else
                            {
                                ws.Cells[rn, cn].Value = item.Value.ToString();
                            }
                        }
                        else
                        {
                            // Columns absent from the configuration are written as plain strings
                            // with no formatting.
                            ws.Cells[rn, cn].Value = item.Value.ToString();

                        }
                    }
                    cn++;
                }
                rn++;
            }
        }

        private static string GetColumnDisplayName(string name, List<ColumnConfiguration> columnsConfiguration)
        {
            // When any columns are configured, every header needs an entry with the same name, or
            // First throws InvalidOperationException. When none are configured, the raw column
            // code is shown.
            if (columnsConfiguration.Any())
            {
                return columnsConfiguration.First(x => x.Name == name).DisplayName;
            }
            return name;
        }

        private static void BuildHeader(
            DataSourceExecutionResultDto dataSourceExecutionResultDto,
            ExcelWorksheet ws,
            List<ColumnConfiguration> columnsConfiguration)
        {
            // Removed before numbering so that the remaining headers start at column 1.
            dataSourceExecutionResultDto.Headers.RemoveAll(x => x.ColumnCode == "rnum");
            for (int i = 0; i < dataSourceExecutionResultDto.Headers.Count; i++)
            {
                int columnNumber = i + 1;
                ws.Cells[1, columnNumber].Value = GetColumnDisplayName(dataSourceExecutionResultDto.Headers[i].ColumnCode, columnsConfiguration);
                // The column-wide number format and width also apply to the data cells below the
                // header.
                ws.Column(columnNumber).Style.Numberformat.Format = "#";
                ws.Column(columnNumber).Width = 40;
                ws.Cells[1, columnNumber].Style.Font.Bold = true;
                ws.Cells[1, columnNumber].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[1, columnNumber].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                ws.Cells[1, columnNumber].Style.Font.Color.SetColor(Color.Black);
            }
        }
    }
}
