/*
 * Serves translation data under api/translations: a paged, filtered listing, an Excel export and
 * import, a key-value lookup by language, per-entry updates and a synchronization trigger. Filter,
 * sort and type values arrive as strings, and the predicate mapping service turns them into typed
 * values before the storage service queries with them. Export and import share one injected
 * ExcelPackage. Export fills it through the worksheet builder and turns it into bytes, while
 * import loads the uploaded workbook into it and has the builder read the rows back for the import
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Excel;
using Elberix.Flow.Client.Portal2.Services.Translations;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using OfficeOpenXml;
using Elberix.Flow.Client.Portal2.Dto.Translations;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Translations;

[Route("api/translations")]
[ApiController]
public class TranslationsController : BaseController
{
    private readonly ITranslationStorageService translationStorageService;
    private readonly IPredicateMappingService predicateMappingService;
    private readonly IWorksheetBuilder worksheetBuilder;
    private readonly ITranslationImportService translationImportService;
    /// <summary>
    /// Both Export and Import work on this package. It is injected rather than created per call, so
    /// its lifetime follows the dependency registration.
    /// </summary>
    private readonly ExcelPackage pck;

    public TranslationsController(
        IHeaders headers,
        IHeadersReader headersReader,
        ITranslationStorageService translationStorageService,
        IPredicateMappingService predicateMappingService,
        IWorksheetBuilder worksheetBuilder,
        ITranslationImportService translationImportService,
        ExcelPackage pck)
        : base(headers, headersReader)
    {
        this.translationStorageService = translationStorageService ?? throw new ArgumentNullException(nameof(translationStorageService));
        this.predicateMappingService = predicateMappingService ?? throw new ArgumentNullException(nameof(predicateMappingService));
        this.worksheetBuilder = worksheetBuilder ?? throw new ArgumentNullException(nameof(worksheetBuilder));
        this.translationImportService = translationImportService ?? throw new ArgumentNullException(nameof(translationImportService));
        this.pck = pck ?? throw new ArgumentNullException(nameof(pck));
    }

    [HttpGet]
    [Route("paginable")]
    [NcAuthorize]
    public TranslationPaginableResultDto Get(
        int skip,
        int take,
        string filterText,
        string filterOperator,
        string language,
        string translationType,
        string columnsFilter,
        string sortDirection)
    {
        // Each raw query string is mapped separately. The mapped operator, sort order and
        // translation type then go into one storage call, together with skip, take, filter text,
        // language and the column filter.
        var op = this.predicateMappingService.GetOperator(filterOperator);
        var order = this.predicateMappingService.GetSortOrder(sortDirection);
        var mappedTranslationType = this.predicateMappingService.GetTranslationTyper(translationType);

        var translations = translationStorageService.GetPaginableTranslations(skip, take, filterText, op, order, language, mappedTranslationType, columnsFilter);

        // The storage result's Total and Rows are renamed to Count and Result for the response.
        return new TranslationPaginableResultDto
        {
            Count = translations.Total,
            Result = translations.Rows
        };
    }

    [HttpGet("export")]
    [NcAuthorize]
    public FileContentResult Export(
        int? skip,
        int? take,
        string filterText,
        string filterOperator,
        string language,
        string translationType,
        string columnsFilter,
        string sortDirection)
    {
        var op = this.predicateMappingService.GetOperator(filterOperator);
        var order = this.predicateMappingService.GetSortOrder(sortDirection);
        var mappedTranslationType = this.predicateMappingService.GetTranslationTyper(translationType);

        // This is the same query as the paged listing, except that skip and take may be left out
        // and are then passed on as null.
        var translations = translationStorageService.GetPaginableTranslations(skip, take, filterText, op, order, language, mappedTranslationType, columnsFilter);

        worksheetBuilder.Build(pck,
            translations,
            new List<string> { "id" },
            null,
            null);

        // When the builder added no worksheet to the package, the action returns null instead of a
        // file.
        if (pck.Workbook.Worksheets.Count <= 0)
        {
            return null;
        }

        return new FileContentResult(pck.GetAsByteArray(), "application/excel")
        {
            FileDownloadName = "translations.xlsx"
        };

    }

    [HttpPost("import")]
    [DisableRequestSizeLimit]
    [NcAuthorize]
    public void Import()
    {
        // Only the first uploaded form file is read. Any further files are ignored, and a request
        // with no file throws.
        if (Request.Form.Files == null || Request.Form.Files.Count == 0)
        {
            throw new ArgumentException("No file provided");
        }

        // The upload stream is disposed when the block ends, after the import service has consumed
        // the data read from it.
        using (var file = Request.Form.Files[0].OpenReadStream())
        {
            pck.Load(file);
            var data = this.worksheetBuilder.GetData(pck);
            translationImportService.Import(data);
        }
    }

    [HttpGet("")]
    public IReadOnlyDictionary<string, string> Get([FromHeader]string language)
    {
        return translationStorageService.Get(language);
    }

    [HttpPut("{id}")]
    [NcAuthorize]
    public void Put(Guid id, [FromBody] IEnumerable<TranslationValueDto> translationValues)
    {
        this.translationStorageService.Update(id, translationValues);
    }

    [HttpPut("synchronization")]
    [NcAuthorize]
    public void Put()
    {
        // Synchronization receives the session context from the base controller, not anything from
        // the request body.
        this.translationStorageService.Synchronize(SessionContext);
    }
}
