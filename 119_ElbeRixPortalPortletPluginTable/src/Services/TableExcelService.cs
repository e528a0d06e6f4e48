/*
 * Turns a data source result into an .xlsx workbook with a single sheet named Results. Build reads
 * the portlet's Mappers property as JSON into column mappings. BuildHeader then writes translated
 * column titles into row 1, and BuildRows writes data from row 2 down; both use the same mappings
 * and culture. Cells are formatted by the mapped editor type, and dates, times and numeric values
 * are written as culture-formatted text.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Table.Enums;
using ElbeRix.Portal.PortletPlugin.Table.Models;
using ElbeRix.Portal.TranslationEngine;
using NServiceKit.Text;
using OfficeOpenXml;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using OfficeOpenXml.Style;

namespace ElbeRix.Portal.PortletPlugin.Table.Services
{
    public class TableExcelService
    {
        private readonly ITranslationService translationService;

        public TableExcelService(ITranslationService translationService)
        {
            if (translationService == null)
            {
                throw new ArgumentNullException("translationService");
            }

            this.translationService = translationService;
        }

        public byte[] Build(DataSourceExecutionResultDto dataSourceExecutionResultDto, PortletDto portletDto, CultureInfo currentUICulture)
        {
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                // Single throws unless exactly one portlet property has the Mappers key. Its value
                // must be a JSON array of column mappings.
                List<TablePluginPropertyModel> mappers =
                    JsonSerializer.DeserializeFromString<List<TablePluginPropertyModel>>(portletDto.Properties
                        .Single(x => x.PropertyKey == TablePluginProperty.Mappers).PropertyValue);

                ExcelWorksheet ws = excelPackage.Workbook.Worksheets.Add("Results");

                // The header fills row 1 and sets a number format and width for each whole column,
                // before data rows fill row 2 onward.
                this.BuildHeader(dataSourceExecutionResultDto, currentUICulture, mappers, ws);
                BuildRows(dataSourceExecutionResultDto, currentUICulture, mappers, ws);

                return excelPackage.GetAsByteArray();
            }
        }

        /// <summary>
        /// Cells are placed by their position in each row, not matched to headers: the n-th pair of
        /// a row goes to column n. Row key order must therefore follow the order of Headers for
        /// values to land under the right title.
        /// </summary>
        private static void BuildRows(DataSourceExecutionResultDto dataSourceExecutionResultDto, CultureInfo currentUICulture, List<TablePluginPropertyModel> mappers, ExcelWorksheet ws)
        {
            // ToDictionary throws if two mappings share a DatabaseColumn, which aborts the whole
            // export.
            Dictionary<string, EditorType?> columnsDictionary = mappers.ToDictionary(x => x.DatabaseColumn, x => x.Editor);
            
            int currentRow = 2;
            foreach (RowDto row in dataSourceExecutionResultDto.Rows)
            {
                int currentCell = 1;
                foreach (KeyValuePair<string, object> cell in row)
                {
                    // A null value leaves the cell empty but still advances the column counter
                    // below.
                    if (cell.Value != null)
                    {
                        if (columnsDictionary.ContainsKey(cell.Key) && cell.Value != null)
                        {
                            // Date and time values are first test-parsed from their string form,
                            // and anything that fails becomes an empty string. The cell gets text
                            // in the UI culture; G gives the general date with long time.
                            if (columnsDictionary[cell.Key] == EditorType.DateTime)
                            {
                                DateTime tempDateTime;
                                ws.Cells[currentRow, currentCell].Value = DateTime.TryParse(cell.Value.ToString(), out tempDateTime) ? Convert.ToDateTime(cell.Value).ToString("G", currentUICulture) : String.Empty;
                                ws.Cells[currentRow, currentCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDictionary[cell.Key] == EditorType.Date)
                            {
                                DateTime tempDate;
                                // d gives the culture's short date pattern.
                                ws.Cells[currentRow, currentCell].Value = DateTime.TryParse(cell.Value.ToString(), out tempDate) ? Convert.ToDateTime(cell.Value).ToString("d", currentUICulture) : String.Empty;
                                ws.Cells[currentRow, currentCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDictionary[cell.Key] == EditorType.Time)
                            {
                                DateTime tempTime;
                                // T gives the culture's long time pattern.
                                ws.Cells[currentRow, currentCell].Value = DateTime.TryParse(cell.Value.ToString(), out tempTime) ? Convert.ToDateTime(cell.Value).ToString("T", currentUICulture) : String.Empty;
                                ws.Cells[currentRow, currentCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDictionary[cell.Key] == EditorType.Numeric)
                            {
                                // First takes the first mapping for this column; its Length sets
                                // the number of decimal places.
                                int? properLength = mappers
                                    .First(x => x.DatabaseColumn == cell.Key).Length;

                                // Example: Length 3 builds ##.000, so 12.5 is written as 12.500,
                                // or as 12,500 under a culture with a comma separator. A null or
                                // non-positive Length gives ##.00. The cell holds a string, not a
                                // number.
                                var tempNumberFormat = "##.";
                                decimal tempInt;
                                if (properLength.HasValue && properLength.Value > 0)
                                {
                                    for (var i = 0; i < properLength.Value; i++)
                                    {
                                        tempNumberFormat += "0";
                                    }
                                }
                                else
                                {
                                    tempNumberFormat += "00";
                                }

                                ws.Cells[currentRow, currentCell].Value = decimal.TryParse(cell.Value.ToString(), out tempInt) ? Convert.ToDecimal(cell.Value).ToString(tempNumberFormat, currentUICulture) : String.Empty;
                                ws.Cells[currentRow, currentCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else if (columnsDictionary[cell.Key] == EditorType.Decimal)
                            {
                                // The raw object is kept here so Excel can store it as a number.
                                // General replaces the column-wide # format set in BuildHeader, so
                                // decimals stay visible.
                                ws.Cells[currentRow, currentCell].Value = cell.Value;
                                ws.Cells[currentRow, currentCell].Style.Numberformat.Format = "General";
                                ws.Cells[currentRow, currentCell].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                            }
                            else
                            {
                                // Other editor types, and columns with no mapping (handled below),
                                // are written as plain text.
                                ws.Cells[currentRow, currentCell].Value = cell.Value.ToString();
                            }
                        }
                        else
                        {
                            ws.Cells[currentRow, currentCell].Value = cell.Value.ToString();
                        }
                    }

                    currentCell++;
                }

                currentRow++;
            }
        }

        /// <summary>
        /// Writes one bold, grey-filled title per header into row 1, one column per header index.
        /// </summary>
        private void BuildHeader(DataSourceExecutionResultDto dataSourceExecutionResultDto, CultureInfo currentUICulture, List<TablePluginPropertyModel> mappers, ExcelWorksheet ws)
        {
            for (int i = 0; i < dataSourceExecutionResultDto.Headers.Count; i++)
            {
                int currentCol = i + 1;
                // A header with no matching mapping keeps its ColumnDescription, untranslated.
                TablePluginPropertyModel mapper = mappers.FirstOrDefault(x => x.DatabaseColumn == dataSourceExecutionResultDto.Headers[i].ColumnCode);

                
                string columnName = string.Empty;
                if (mapper != null)
                {
                    // An empty ColumnName falls back to the header's ColumnDescription.
                    columnName = string.IsNullOrEmpty(mapper.ColumnName) ? dataSourceExecutionResultDto.Headers[i].ColumnDescription : mapper.ColumnName;
                }

                // The translation code is the mapping's Code followed by -DatabaseColumn. It is
                // looked up with the culture's two-letter language, such as pl for pl-PL, and
                // columnName is passed as the last argument.
                ws.Cells[1, currentCol].Value = mapper != null ? this.translationService.GetTranslation(string.Format("{0}-DatabaseColumn", mapper.Code), currentUICulture.TwoLetterISOLanguageName, columnName) : dataSourceExecutionResultDto.Headers[i].ColumnDescription;

                // # applies to the whole column, so numeric cells without their own format show no
                // decimal places; string cells are unaffected.
                ws.Column(currentCol).Style.Numberformat.Format = "#";
                ws.Column(currentCol).Width = 40;

                ws.Cells[1, currentCol].Style.Font.Bold = true;
                ws.Cells[1, currentCol].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[1, currentCol].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
                ws.Cells[1, currentCol].Style.Font.Color.SetColor(Color.Black);
            }
        }
    }
}
