/*
 * Exports portlet containers as a JSON string and imports them back from uploaded JSON files under
 * a parent element, with the import first checking that the incoming containers fit into the
 * available width. An import reads its options from form fields into the shared
 * ImportObjectsMapper, deserializes each uploaded file, and runs the width check in Validate,
 * which may return a fault or shrink container widths to 1 before handing over to the base
 * validation. Only after validation passes are workflow and connector mappings registered on the
 * mapper. Each file is then imported with its own UpdateData, and Complete is called once at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;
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
  /// The portlet container import export stack service.
  /// </summary>
  [NcAuthorize]
  public class PortletContainerImportExportStackService : ImportExportValidateStackService
  {
    /// <summary>
    /// The portlet container hierarchical entity service.
    /// </summary>
    private readonly IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService;

    /// <summary>
    /// The portlet container import export service.
    /// </summary>
    private readonly IPortalElementImportExportService<PortletContainerExportDto> portletContainerImportExportService;

    /// <summary>
    /// The import objects mapper.
    /// </summary>
    private readonly ImportObjectsMapper importObjectsMapper;

    /// <summary>
    /// Warmed at the start of each export request, before the export service runs.
    /// </summary>
    private readonly ExportCache exportCache;

    /// <summary>
    /// Initializes a new instance of the <see cref="PortletContainerImportExportStackService"/> class.
    /// </summary>
    /// <param name="portletContainerImportExportService">
    /// The portlet container import export service.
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
    /// <param name="portletContainerHierarchicalEntityService">
    /// The portlet container hierarchical entity service.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// </exception>
    public PortletContainerImportExportStackService(
      IPortalElementImportExportService<PortletContainerExportDto> portletContainerImportExportService, 
      ImportObjectsMapper importObjectsMapper,
      IVersionService versionService, 
      ICacheDataProvider cacheDataProvider, 
      ExportCache exportCache,
      IWorkflowService workflowService,
      IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService)
      : base(cacheDataProvider, versionService, workflowService)
    {
      // This check runs after the base constructor has already received the value; a null still
      // ends construction with ArgumentNullException.
      if (versionService == null)
      {
        throw new ArgumentNullException("versionService");
      }

      this.portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService
                                                       ?? throw new ArgumentNullException(
                                                         "portletContainerHierarchicalEntityService");
      this.portletContainerImportExportService = portletContainerImportExportService
                                                 ?? throw new ArgumentNullException(
                                                   "portletContainerImportExportService");

      if (importObjectsMapper == null)
      {
        throw new ArgumentNullException("importObjectsMapper");
      }

      this.importObjectsMapper = importObjectsMapper;
      this.exportCache = exportCache ?? throw new ArgumentNullException("exportCache");
    }

    /// <summary>
    /// The post export portlet container.
    /// </summary>
    /// <param name="request">
    /// The request.
    /// </param>
    /// <returns>
    /// The <see cref="ExportViewModel"/>.
    /// </returns>
    public ExportViewModel Post(PortletContainerExportRequest request)
    {
      this.exportCache.WarmUp();

      ExportContainerDto<PortletContainerExportDto> exportContainer = this.portletContainerImportExportService.Export(request.Ids);
      JsonSerializer<ExportContainerDto<PortletContainerExportDto>> serializer = new JsonSerializer<ExportContainerDto<PortletContainerExportDto>>();
      return new ExportViewModel { Value = serializer.SerializeToString(exportContainer) };
    }

    /// <summary>
    /// The post import portlet container.
    /// </summary>
    /// <param name="importRequest">
    /// The import request.
    /// </param>
    /// <returns>
    /// The <see cref="HttpResult"/>.
    /// </returns>
    public HttpResult Post(ImportPortletContainersRequest importRequest)
    {
      // bool.Parse accepts only "true" or "false" (case-insensitive), so a missing or other value
      // makes the request fail with an exception. Validate later reads Add to decide whether
      // containers that already exist under the parent are left out of the space check.
      this.importObjectsMapper.Add = bool.Parse(Request.FormData["add"]);

      var connectorImports =
        JsonSerializer.DeserializeFromString<List<ConnectorImportDto>>(Request.FormData["connectors"]);
      var workflowImports =
        JsonSerializer.DeserializeFromString<List<WorkflowImportDto>>(Request.FormData["workflows"]);
      // parentId both locates existing containers in Validate and is the target of each Import
      // call.
      int parentId = int.Parse(Request.FormData["parentId"]);
      // The available space: both the number of incoming containers and the sum of their widths
      // are compared against it in Validate.
      int width = int.Parse(Request.FormData["width"]);
      this.importObjectsMapper.ImportTranslations = bool.Parse(Request.FormData["importTranslations"]);

      // Each uploaded file is read fully as UTF-8 text and becomes one container. The list is
      // materialized, so Validate changes widths on the same objects that are later imported.
      var exports =
        Request.Files.Select(
          file =>
          new JsonSerializer<ExportContainerDto<PortletContainerExportDto>>().DeserializeFromString(
            Encoding.UTF8.GetString(file.InputStream.ToBytes()))).ToList();


      // A non-null result is the response to send back; null means the import may go ahead.
      var validateResult = this.Validate(exports, connectorImports, workflowImports, parentId, width);
      if (validateResult != null)
      {
        return validateResult;
      }


      // Mappings are registered only after validation, so a rejected import adds no mappings. Add
      // and ImportTranslations have already been set by then.
      foreach (var wi in workflowImports)
      {
        importObjectsMapper.AddWorkflowMapping(wi.OldWorkflow.WorkflowId, wi.NewWorkflow);
      }

      foreach (var connectorImportDto in connectorImports)
      {
        this.importObjectsMapper.AddConnectorMapping(connectorImportDto.Name, connectorImportDto.NewName);
      }

      // The mapper's portlet id dictionary is cleared before each file, so its entries cover one
      // file at a time. UpdateData follows each file's import.
      foreach (var export in exports)
      {
        this.importObjectsMapper.ClearPortletIdsDictionary();
        this.portletContainerImportExportService.Import(export.Export, parentId);
        this.portletContainerImportExportService.UpdateData();
      }
      // Runs once after all files have been imported, and not at all when validation fails.
      this.portletContainerImportExportService.Complete();

      return new HttpResult(new ImportViewModel { Imported = true }, HttpStatusCode.OK);
    }

    /// <summary>
    /// The validate.
    /// </summary>
    /// <param name="exports">
    /// The exports.
    /// </param>
    /// <param name="connectors">
    /// The connectors.
    /// </param>
    /// <param name="workflows">
    /// The workflows.
    /// </param>
    /// <param name="parentId">
    /// The parent id.
    /// </param>
    /// <param name="width">
    /// The width.
    /// </param>
    /// <returns>
    /// The <see cref="HttpResult"/>.
    /// </returns>
    public HttpResult Validate(
      IReadOnlyCollection<ExportContainerDto<PortletContainerExportDto>> exports,
      IReadOnlyCollection<ConnectorImportDto> connectors,
      IReadOnlyCollection<WorkflowImportDto> workflows,
      int parentId,
      int width)
    {
      // Replace mode (Add false): containers whose internal name already exists under the parent
      // are left out of both the count and the width sum, and they keep their width.
      if (!importObjectsMapper.Add)
      {
        var containerNames = new List<string>();
        foreach (var export in exports)
        {
          // Internal names from all files are gathered first, so the existing ones can be fetched
          // in a single lookup.
          containerNames.AddRange(export.Export.Select(exportDto => exportDto.Data.InternalName));
        }

        var existingPortlets =
          portletContainerHierarchicalEntityService.GetAllByParentIdAndInternalNames(parentId, containerNames)
            .Select(x => x.InternalName)
            .ToList();

        // Example: width 4 and three new containers of widths 2, 1 and 2 give a count of 3 and a
        // total of 5. The count 3 is not above 4, but the total 5 is, so each new container is set
        // to width 1.
        var exportedPortlets = 0;
        var exportedWidth = 0;
        foreach (var export in exports)
        {
          foreach (var exportDto in export.Export)
          {
            if (!existingPortlets.Contains(exportDto.Data.InternalName))
            {
              exportedPortlets++;
              exportedWidth += exportDto.Data.Width;
            }
          }
        }

        // More new containers than the width means they cannot fit even at width 1 each. The fault
        // is sent with HTTP 200 and Imported false, so the caller must read the model to see the
        // failure.
        if (exportedPortlets > width)
        {
          return new HttpResult(
            new ImportViewModel { Imported = false, FaultReason = ImportFaultReason.NotEnoughSpace }, 
            HttpStatusCode.OK);
        }

        // Shrinking changes the deserialized DTOs in place, and those same objects are later
        // passed to Import.
        if (exportedWidth > width)
        {
          foreach (var export in exports)
          {
            foreach (var exportDto in export.Export)
            {
              if (!existingPortlets.Contains(exportDto.Data.InternalName))
              {
                exportDto.Data.Width = 1;
              }
            }
          }
        }
      }
      else
      {
        // Add mode: every incoming container counts, whatever already exists under the parent.
        if (exports.Sum(x => x.Export.Count) > width)
        {
          return new HttpResult(
            new ImportViewModel { Imported = false, FaultReason = ImportFaultReason.NotEnoughSpace }, 
            HttpStatusCode.OK);
        }

        // If the summed widths exceed the space but the count does not, every container is set to
        // width 1. For example, two containers of width 3 against a width of 4 become 1 and 1.
        if (exports.Sum(x => x.Export.Sum(y => y.Data.Width)) > width)
        {
          foreach (var export in exports)
          {
            foreach (var exportDto in export.Export)
            {
              exportDto.Data.Width = 1;
            }
          }
        }
      }
      // After the width checks, the shared base validation for portlet containers decides the
      // final result. A width fault above returns before this call runs.
      return this.Validate(exports, connectors, workflows, ExportElement.PortletContainer);
    }
  }
}
