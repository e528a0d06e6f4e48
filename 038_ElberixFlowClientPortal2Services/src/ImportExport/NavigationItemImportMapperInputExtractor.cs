/*
 * Builds the ImportMapperInput that lists the source connectors and workflows a user must map
 * during an import. One overload copies names and ids straight from the export DTOs. The other
 * reads them from a tab export container, drops unsupported workflow types and sorts workflows by
 * type. When the container is not a tab export, it records a validation issue instead.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class NavigationItemImportMapperInputExtractor : IImportMapperInputExtractor<NavigationItemExportDto>
    {
        /// <summary>
        /// Null collections yield empty lists rather than null, so callers can iterate both lists
        /// directly.
        /// </summary>
        public ImportMapperInput Get(IEnumerable<ConnectorExportDto> connectors, IEnumerable<Portal2.Dto.ImportExport.WorkflowExportDto> workflows)
        {
            return new ImportMapperInput
            {
                Connectors = connectors?.Select(x => new ConnectorImportInput { SourceName = x.Name })?.ToList() ?? new List<ConnectorImportInput>(),
                Workflows = workflows?.Select(x => new WorkflowImportInput { SourceId = x.Id, SourceName = x.Name, TargetIsUserWorkflow = x.TargetIsUserWorkflow })?.ToList() ?? new List<WorkflowImportInput>()
            };
        }

        public ImportMapperInput Get(ExportContainerDto<TabExportDto> data)
        {
            var result = new ImportMapperInput();

            // Check what should be imported, this extractor is used in an import in the tab designer
            if (data.Type == ExportElement.Tabs)
            {
                var connectors = data.GetConnectors();
                // FilterWorkflowsByType enumerates its argument, so a null workflow list throws
                // here rather than reaching the ?? fallback below.
                var workflows = FilterWorkflowsByType(data.GetWorkflows());

                result = new ImportMapperInput
                {
                    Connectors = connectors?.Select(x => new ConnectorImportInput { SourceName = x.Name }).ToList() ?? new List<ConnectorImportInput>(),
                    Workflows = workflows?.Select(x => new WorkflowImportInput { SourceWorkflowType = x.OldWorkflow.WorkflowType, SourceId = x.OldWorkflow.WorkflowId.ToString(), SourceName = x.OldWorkflow.Name }).OrderBy(x => x.SourceWorkflowType).ToList() ?? new List<WorkflowImportInput>()
                };
            }
            else
            {
                // A non-tab container returns a default ImportMapperInput whose only addition is
                // this issue key.
                result.ValidationIssues.Add("NotTabImportFile");
            }

            return result;
        }

        private List<WorkflowImportDto> FilterWorkflowsByType(List<WorkflowImportDto> workflows)
        {
            // Workflows whose type is in this list are excluded from mapping. The match uses exact
            // string equality through List.Contains.
            List<string> notSupportedTypes = new List<string> { WorkflowType.DropMarker, WorkflowType.CreateDependency, WorkflowType.CreateNewMarker, WorkflowType.CreateTask, WorkflowType.DeleteDependency, WorkflowType.DeleteTask, WorkflowType.OverlayDataSource };

            return workflows.Where(x => !notSupportedTypes.Contains(x.OldWorkflow.WorkflowType)).ToList();
        }
    }
}
