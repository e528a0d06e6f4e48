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
  /// The portlet import export stack service.
  /// </summary>
  [NcAuthorize]
  public class PortletImportExportStackService : ImportExportValidateStackService
  {
    /// <summary>
    /// The portlet import export service.
    /// </summary>
    private readonly IPortalElementImportExportService<PortletExportDto> portletImportExportService;

    /// <summary>
    /// The import objects mapper.
    /// </summary>
    private readonly ImportObjectsMapper importObjectsMapper;

    /// <summary>
    /// Initializes a new instance of the <see cref="PortletImportExportStackService"/> class.
    /// </summary>
    /// <param name="cacheDataProvider">
    /// The cache data provider.
    /// </param>
    /// <param name="portletImportExportService">
    /// The portlet import export service.
    /// </param>
    /// <param name="versionService">
    /// The version service.
    /// </param>
    /// <param name="importObjectsMapper">
    /// The import objects mapper.
    /// </param>
    /// <param name="workflowService">
    /// Workflow service.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// </exception>
    public PortletImportExportStackService(
      ICacheDataProvider cacheDataProvider,
      IPortalElementImportExportService<PortletExportDto> portletImportExportService,
      IVersionService versionService,
      ImportObjectsMapper importObjectsMapper,
      IWorkflowService workflowService)
      : base(cacheDataProvider, versionService, workflowService)
    {
      // Construction fails fast with ArgumentNullException, so both stored dependencies are
      // non-null.
      if (portletImportExportService == null)
      {
        throw new ArgumentNullException("portletImportExportService");
      }

      this.portletImportExportService = portletImportExportService;

      if (importObjectsMapper == null)
      {
        throw new ArgumentNullException("importObjectsMapper");
      }

      this.importObjectsMapper = importObjectsMapper;
    }

    /// <summary>
    /// The post export portlet.
    /// </summary>
    /// <param name="request">
    /// The request.
    /// </param>
    /// <returns>
    /// The <see cref="ExportViewModel"/>.
    /// </returns>
    public ExportViewModel Post(PortletExportRequest request)
    {
      // Unlike the portal and container exports, no export cache is warmed here.
      ExportContainerDto<PortletExportDto> exportContainer = this.portletImportExportService.Export(request.Ids);
      JsonSerializer<ExportContainerDto<PortletExportDto>> serializer = new JsonSerializer<ExportContainerDto<PortletExportDto>>();
      // The JSON string has the same shape this service's import endpoint deserializes from
      // uploaded files.
      return new ExportViewModel { Value = serializer.SerializeToString(exportContainer) };
    }

    /// <summary>
    /// The post import portlet.
    /// </summary>
    /// <param name="importRequest">
    /// The import request.
    /// </param>
    /// <returns>
    /// The <see cref="HttpResult"/>.
    /// </returns>
    public HttpResult Post(ImportPortletsRequest importRequest)
    {
      // Form fields are parsed without checks: a missing or malformed "add", "parentId" or
      // "importTranslations" value throws before any import.
      this.importObjectsMapper.Add = bool.Parse(Request.FormData["add"]);

      var connectorImports =
        JsonSerializer.DeserializeFromString<List<ConnectorImportDto>>(Request.FormData["connectors"]);
      var workflowImports =
        JsonSerializer.DeserializeFromString<List<WorkflowImportDto>>(Request.FormData["workflows"]);
      int parentId = int.Parse(Request.FormData["parentId"]);
      this.importObjectsMapper.ImportTranslations = bool.Parse(Request.FormData["importTranslations"]);

      var exports =
        Request.Files.Select(
          file =>
          new JsonSerializer<ExportContainerDto<PortletExportDto>>().DeserializeFromString(
            Encoding.UTF8.GetString(file.InputStream.ToBytes()))).ToList();

      // Validation runs before mappings are registered or anything is written; a non-null result
      // is returned as is.
      var validateResult = this.Validate(exports, connectorImports, workflowImports, ExportElement.Portlet);
      if (validateResult != null)
      {
        return validateResult;
      }

      // Workflow and connector mappings go on the shared mapper first, so every file below is
      // imported with the same remapping.
      foreach (var wi in workflowImports)
      {
        importObjectsMapper.AddWorkflowMapping(wi.OldWorkflow.WorkflowId, wi.NewWorkflow);
      }

      foreach (var connectorImportDto in connectorImports)
      {
        this.importObjectsMapper.AddConnectorMapping(connectorImportDto.Name, connectorImportDto.NewName);
      }

      foreach (var export in exports)
      {
        // The portlet id dictionary is cleared per file so ids from one export do not carry into
        // the next; each file is written before the next starts.
        this.importObjectsMapper.ClearPortletIdsDictionary();
        this.portletImportExportService.Import(export.Export, parentId);
        this.portletImportExportService.UpdateData();
      }
      // Complete runs once, after every export has been imported.
      this.portletImportExportService.Complete();


      return new HttpResult(new ImportViewModel { Imported = true }, HttpStatusCode.OK);
    }
  }
}
