/*
 * Handles translations in bulk. Synchronize adds translation values for languages that the flow
 * session reports but the language service does not yet know. Import and Export share one
 * single-language sheet layout: the language in A1, headers in row 2, then code, original text and
 * text from row 3. Import reads only the code and text columns and hands them to the translation
 * service. Export writes the rows that the translation service returns for a paged query, filtered
 * by language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate;
using ElbeRix.Flow.Client;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Translation;
using ElbeRix.Portal.Interfaces;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using ElbeRix.Portal.Misc.Extensions;

namespace ElbeRix.Portal.TranslationEngine
{
    public class TranslationManagementService: ITranslationManagementService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITranslationService translationService;
        private readonly LanguageService languageService;

        public TranslationManagementService(PortalUnitOfWork portalUnitOfWork, ITranslationService translationService, LanguageService languageService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.translationService = translationService ?? throw new ArgumentNullException("translationService");
            this.languageService = languageService ?? throw new ArgumentNullException("languageService");
        }

        public void Synchronize(IFlowSession flowSession)
        {
            // The set difference leaves only the new languages. For example, flow {en, de, fr}
            // minus known {en, de} leaves {fr}.
            var flowLanguages = new HashSet<string>(languageService.GetFlowLanguageCodes(flowSession));
            flowLanguages.ExceptWith(languageService.Languages);

            foreach (string language in flowLanguages)
            {
                // Each new language gets one row for every existing translation. The insert sets
                // only the language and the translation id.
                portalUnitOfWork.GetSession().CreateSQLQuery(
                    "INSERT INTO TranslationValue (Language,TranslationId) " +
                    "SELECT :language,t.Id FROM Translation t")
                .SetParameter("language", language)
                .ExecuteUpdate();
            }

            // A single commit covers all the inserts.
            portalUnitOfWork.Commit();
        }

        public void Import(Stream stream)
        {
            var translations = new List<TranslationDto>();
            string language;
            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                excelPackage.Load(stream);
                var ws = excelPackage.Workbook.Worksheets.First();
                // The language is taken from the sheet, not passed in.
                language = ws.Cells[1, 1].Text;

                // Rows 1 and 2 hold the language and the headers, so data starts at row 3. Every
                // row up to the last used one adds a DTO, even if it is blank.
                for (int rowNumber = 3; rowNumber <= ws.Dimension.End.Row; rowNumber++)
                {
                    ExcelRange row = ws.Cells[rowNumber, 1, rowNumber, ws.Dimension.End.Column];
                    var tr = new TranslationDto();
                    // The range enumerates only cells that exist, so the column is taken from each
                    // cell's own address rather than from a count.
                    foreach (var cell in row)
                    {
                        // The column is made zero-based, so A is 0 and C is 2. Column B, the
                        // original text, is ignored.
                        var column = cell.Start.Column - 1;
                        if (column == 0)
                        {
                            tr.Code = cell.Text;
                        }
                        else if (column == 2)
                        {
                            tr.Value = cell.Text;
                        }
                    }

                    translations.Add(tr);
                }
            }

            // All rows are saved in one call, after the package has been disposed.
            translationService.Save(language, translations);
        }

        public string Export(PaginationDto pagination)
        {

            string language = string.Empty;
            if (!pagination.Search.IsNullOrEmpty())
            {
                if (pagination.Search.Exists(x => x.Key == "Language"))
                {
                    // Single throws if more than one Language entry is present.
                    language = pagination.Search.Single(x => x.Key == "Language").Value;
                }   
            }

            if (string.IsNullOrEmpty(language))
            {
                // A language filter is required because it is written to A1, where Import reads it
                // back.
                throw new Exception("language cannot be null or empty");
            }

            // The translations are fetched with the caller's pagination and search, so the sheet
            // holds only what that query returns.
            var translations = translationService.Get(pagination, null, true).ToList();

            using (ExcelPackage excelPackage = new ExcelPackage())
            {
                var ws = excelPackage.Workbook.Worksheets.Add("Translations");

                ws.Cells[1, 1].Value = language;
                ws.Cells[1, 1].Style.Font.Bold = true;
                ws.Cells[1, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[1, 1].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                ws.Cells[1, 1].Style.Font.Color.SetColor(System.Drawing.Color.Black);

                ws.Cells[2, 1].Value = "Code";
                ws.Cells[2, 1].Style.Font.Bold = true;
                ws.Cells[2, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[2, 1].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                ws.Cells[2, 1].Style.Font.Color.SetColor(System.Drawing.Color.Black);

                ws.Cells[2, 2].Value = "Original text";
                ws.Cells[2, 2].Style.Font.Bold = true;
                ws.Cells[2, 2].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[2, 2].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                ws.Cells[2, 2].Style.Font.Color.SetColor(System.Drawing.Color.Black);

                ws.Cells[2, 3].Value = "Text";
                ws.Cells[2, 3].Style.Font.Bold = true;
                ws.Cells[2, 3].Style.Fill.PatternType = ExcelFillStyle.Solid;
                ws.Cells[2, 3].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                ws.Cells[2, 3].Style.Font.Color.SetColor(System.Drawing.Color.Black);

                // The index is raised before each write, so data starts at row 3, as Import
                // expects. For example, two translations fill rows 3 and 4.
                int rowIndex = 2;

                foreach (var translation in translations)
                {
                    rowIndex = rowIndex + 1;
                    ws.Cells[rowIndex,1].Value = translation.Code;
                    ws.Cells[rowIndex, 2].Value = translation.OriginalValue;
                    ws.Cells[rowIndex, 3].Value = translation.Value;
                }

                // The workbook bytes are returned as a Base64 string, built before the package is
                // disposed.
                return Convert.ToBase64String(excelPackage.GetAsByteArray());
            }
        }
    }
    
}
