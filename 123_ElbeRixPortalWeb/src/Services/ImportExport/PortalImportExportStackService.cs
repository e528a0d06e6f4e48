using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.ImportExport;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.Text;

namespace ElbeRix.Portal.Web.Services.ImportExport
{
  /// <summary>
  /// The portal import export stack service.
  /// </summary>
  [NcAuthorize]
  public class PortalImportExportStackService : ImportExportValidateStackService
  {
    /// <summary>
    /// The portal import export service.
    /// </summary>
    private readonly IPortalElementImportExportService<PortalExportDto> portalImportExportService;

    /// <summary>
    /// The import objects mapper.
    /// </summary>
    private readonly ImportObjectsMapper importObjectsMapper;

    /// <summary>
    /// The export cache.
    /// </summary>
    private readonly ExportCache exportCache;

    /// <summary>
    /// Initializes a new instance of the <see cref="PortalImportExportStackService"/> class.
    /// </summary>
    /// <param name="portalImportExportService">
    /// The portal import export service.
    /// </param>
    /// <param name="importObjectsMapper">
    /// The import objects mapper.
    /// </param>
    /// <param name="versionService">
    /// The version service.
    /// </param>
    /// <param name="cacheDataProvider">
    /// The cache data provider.
    /// </param>
    /// <param name="exportCache">
    /// The export cache.
    /// </param>
    /// <param name="workflowService">
    /// Workflow service.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// </exception>
    public PortalImportExportStackService(
      IPortalElementImportExportService<PortalExportDto> portalImportExportService, 
      ImportObjectsMapper importObjectsMapper,
      IVersionService versionService, 
      ICacheDataProvider cacheDataProvider, 
      ExportCache exportCache,
      IWorkflowService workflowService)
      : base(cacheDataProvider, versionService, workflowService)
    {
      // Construction fails fast with ArgumentNullException, so every dependency is non-null for
      // the lifetime of the service.
      if (portalImportExportService == null)
      {
        throw new ArgumentNullException("portalImportExportService");
      }

      this.portalImportExportService = portalImportExportService;

      if (importObjectsMapper == null)
      {
        throw new ArgumentNullException("importObjectsMapper");
      }

      this.importObjectsMapper = importObjectsMapper;
      this.exportCache = exportCache ?? throw new ArgumentNullException("exportCache");
    }

    /// <summary>
    /// The post export portal.
    /// </summary>
    /// <param name="request">
    /// The request.
    /// </param>
    /// <returns>
    /// The <see cref="ExportViewModel"/>.
    /// </returns>
    public ExportViewModel Post(PortalExportRequest request)
    {
      // The export cache is warmed before exporting, so the export call below runs against a
      // populated cache.
      this.exportCache.WarmUp();

      ExportContainerDto<PortalExportDto> exportContainer = this.portalImportExportService.Export(request.Ids);
      JsonSerializer<ExportContainerDto<PortalExportDto>> serializer = new JsonSerializer<ExportContainerDto<PortalExportDto>>();
      // The export is returned as a JSON string inside the view model, in the same shape the
      // import endpoint deserializes from uploaded files.
      return new ExportViewModel { Value = serializer.SerializeToString(exportContainer) };
    }

    /// <summary>
    /// The post import portal.
    /// </summary>
    /// <param name="importRequest">
    /// The import request.
    /// </param>
    /// <returns>
    /// The <see cref="HttpResult"/>.
    /// </returns>
    public HttpResult Post(PortalImportRequest importRequest)
    {
      // Form fields are parsed without checks: a missing or malformed "add", "parentId" or
      // "importTranslations" value throws from bool.Parse or int.Parse before anything is
      // imported.
      this.importObjectsMapper.Add = bool.Parse(Request.FormData["add"]);

      var connectorImports =
        JsonSerializer.DeserializeFromString<List<ConnectorImportDto>>(Request.FormData["connectors"]);
      var workflowImports =
        JsonSerializer.DeserializeFromString<List<WorkflowImportDto>>(Request.FormData["workflows"]);
      int parentId = int.Parse(Request.FormData["parentId"]);
      this.importObjectsMapper.ImportTranslations = bool.Parse(Request.FormData["importTranslations"]);

      // Each uploaded file is read as UTF-8 JSON holding one export container; several files give
      // several containers, imported in upload order.
      var exports =
        Request.Files.Select(
          file =>
          new JsonSerializer<ExportContainerDto<PortalExportDto>>().DeserializeFromString(
            Encoding.UTF8.GetString(file.InputStream.ToBytes()))).ToList();

      // Validation runs before any mapping is registered or anything is written; a non-null result
      // is returned as is and nothing is imported.
      var validateResult = this.Validate(exports, connectorImports, workflowImports, ExportElement.Portal);
      if (validateResult != null)
      {
        return validateResult;
      }

      // Workflow and connector mappings are registered on the shared mapper before any import, so
      // every export below sees the same remapping.
      foreach (var wi in workflowImports)
      {
        importObjectsMapper.AddWorkflowMapping(wi.OldWorkflow.WorkflowId, wi.NewWorkflow);
      }

      foreach (var connectorImportDto in connectorImports)
      {
        this.importObjectsMapper.AddConnectorMapping(connectorImportDto.Name, connectorImportDto.NewName);
      }

      // The portlet id dictionary is cleared per export, so ids remembered from one file never
      // leak into the next; each file is written with UpdateData before the next starts.
      foreach (var export in exports)
      {
        this.importObjectsMapper.ClearPortletIdsDictionary();
        this.portalImportExportService.Import(export.Export, parentId);
        portalImportExportService.UpdateData();
      }
      // Complete runs once, after all exports are imported and updated.
      portalImportExportService.Complete();
      return new HttpResult(new ImportViewModel { Imported = true }, HttpStatusCode.OK);
    }
  }
}
