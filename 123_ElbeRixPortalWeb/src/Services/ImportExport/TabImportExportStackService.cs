/*
 * Exports tabs as a JSON string and imports them back, either from uploaded files or from a
 * package-solution payload, for authorized callers. Each import first configures the shared
 * ImportObjectsMapper (the add flag, translation import, and workflow and connector renames), then
 * calls Import and UpdateData, and finally calls Complete once on the tab service. The mapper's
 * portlet-id dictionary is cleared before each container is imported. Only the file-upload path
 * runs the inherited Validate; when Validate returns a non-null result, that result is sent back
 * instead of importing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using NServiceKit.Common;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using NServiceKit.Text;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.ImportExport;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;

namespace ElbeRix.Portal.Web.Services.ImportExport
{
    [NcAuthorize]
    public class TabImportExportStackService : ImportExportValidateStackService
    {
        private readonly IPortalService portalService;
        private readonly ITabImportExportService tabImportExportService;
        /// <summary>
        /// Mutable state read during import; each handler sets its flags and mappings before
        /// calling Import.
        /// </summary>
        private readonly ImportObjectsMapper importObjectsMapper;
        private readonly ExportCache exportCache;

        public TabImportExportStackService(ITabImportExportService tabImportExportService, ImportObjectsMapper importObjectsMapper,
            IVersionService versionService, ICacheDataProvider cacheDataProvider,
            ExportCache exportCache, IWorkflowService workflowService, IPortalService portalService)
            : base(cacheDataProvider, versionService, workflowService)
        {
            if (portalService == null) throw new ArgumentNullException("portalService");
            this.portalService = portalService;
            if (tabImportExportService == null) throw new ArgumentNullException("tabImportExportService");
            this.tabImportExportService = tabImportExportService;
            if (importObjectsMapper == null) throw new ArgumentNullException("importObjectsMapper");
            this.importObjectsMapper = importObjectsMapper;
            if (exportCache == null) throw new ArgumentNullException("exportCache");
            this.exportCache = exportCache;
        }

        public ExportViewModel Post(TabExportRequest request)
        {
            exportCache.WarmUp();
            var tabs = tabImportExportService.Export(request.Ids);
            var model = new ExportViewModel
            {
                Value = new JsonSerializer<ExportContainerDto<TabExportDto>>().SerializeToString(tabs)
            };

            // The workflow ids and connector names referenced by the export are listed beside the
            // JSON, matching the workflow and connector lists that ImportTabs later receives.
            foreach (var workflow in tabs.GetWorkflows())
                model.Workflows.Add(workflow.OldWorkflow.WorkflowId);

            foreach (var connector in tabs.GetConnectors())
                model.Connectors.Add(connector.Name);

            // Exact lowercase script tags in the serialized JSON are renamed, for example
            // "</script>" becomes "</sanitzeravoider>"; other casings such as "<SCRIPT>" are left
            // unchanged.
            var value = model.Value.Replace("<script>", "<sanitzeravoider>");
            model.Value = (value).Replace("</script>", "</sanitzeravoider>");
            return model;
        }

        public HttpResult Post(ImportTabsRequest importRequest)
        {
            // Form fields are parsed directly, so a missing or malformed add, parentId or
            // importTranslations value makes bool.Parse or int.Parse throw.
            importObjectsMapper.Add = bool.Parse(Request.FormData["add"]);

            var connectors = JsonSerializer.DeserializeFromString<List<ConnectorImportDto>>(Request.FormData["connectors"]);
            var workflows = JsonSerializer.DeserializeFromString<List<WorkflowImportDto>>(Request.FormData["workflows"]);

            var parentId = int.Parse(Request.FormData["parentId"]);

            importObjectsMapper.ImportTranslations = bool.Parse(Request.FormData["importTranslations"]);

            // Each uploaded file is decoded as UTF-8 and deserialized into one tab export
            // container, keeping the upload order.
            var models = Request.Files.Select(file => new JsonSerializer<ExportContainerDto<TabExportDto>>().
                        DeserializeFromString(Encoding.UTF8.GetString(file.InputStream.ToBytes())))
                        .ToList();

            // Validation sees all files, connectors and workflows together; a non-null result is
            // returned unchanged, and nothing is mapped or imported.
            var validateResult = Validate(models, connectors, workflows, ExportElement.Tab);
            if (validateResult != null)
                return validateResult;

            // Workflow and connector mappings are registered before any Import call, so they are
            // in place for every file.
            foreach (var newWorkflow in workflows)
            {
                importObjectsMapper.AddWorkflowMapping(newWorkflow.OldWorkflow.WorkflowId, newWorkflow.NewWorkflow);
            }

            foreach (var connector in connectors)
            {
                importObjectsMapper.AddConnectorMapping(connector.Name, connector.NewName);
            }

            foreach (var tabs in models)
            {
                // Portlet-id mappings are cleared for each file, so ids mapped while importing one
                // file are not reused for the next; UpdateData runs after each file's Import.
                importObjectsMapper.ClearPortletIdsDictionary();
                tabImportExportService.Import(tabs.Export, parentId);
                tabImportExportService.UpdateData();
            }

            // Complete runs once, after all files have been imported.
            tabImportExportService.Complete();

            return new HttpResult(new ImportViewModel { Imported = true }, HttpStatusCode.OK);
        }

        public TabImportResultViewModel Post(ImportTabsFromPackageSolutionRequest importRequest)
        {
            // A null request, or one without Data, returns an empty result before the mapper is
            // touched.
            if (importRequest?.Data == null)
                return new TabImportResultViewModel();
            
            // Add is forced to false and translations are always imported here, instead of being
            // read from form fields.
            importObjectsMapper.Add = false;
            importObjectsMapper.ImportTranslations = true;

            // Tabs are imported under the portal identifier rather than a caller-supplied
            // parentId.
            var parentId = portalService.GetPortalIdentifier();

            // Each connector entry's Key becomes Name and its Value becomes NewName, and a null
            // Connectors collection becomes an empty list; workflows are not remapped and Validate
            // is not called on this path.
            var connectors = importRequest.Connectors?.Select(importRequestConnector => new ConnectorImportDto
            {
                Name = importRequestConnector.Key,
                NewName = importRequestConnector.Value
            })?.ToList() ?? new List<ConnectorImportDto>();            

            var model = new JsonSerializer<ExportContainerDto<TabExportDto>>()
                .DeserializeFromString(importRequest.Data);

            foreach (var connector in connectors)
            {
                importObjectsMapper.AddConnectorMapping(connector.Name, connector.NewName);
            }

            importObjectsMapper.ClearPortletIdsDictionary();
            // The service's Import result is returned to the caller, and UpdateData and Complete
            // each still run once afterwards.
            var result = tabImportExportService.Import(model.Export, parentId);
            tabImportExportService.UpdateData();
            tabImportExportService.Complete();

            return result;
        }
    }
}
