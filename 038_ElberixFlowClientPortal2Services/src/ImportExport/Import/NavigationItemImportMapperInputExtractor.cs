/*
 * Builds the import mapper input, the lists of source connectors and workflows to be mapped,
 * either from given connector and workflow collections or from a tab export container. Container
 * input must be a tab export, unsupported workflow types are dropped, and workflows are ordered by
 * type.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class NavigationItemImportMapperInputExtractor : IImportMapperInputExtractor<NavigationItemExportDto>
{
    /// <summary>
    /// A null collection yields an empty list rather than null.
    /// </summary>
    public ImportMapperInput Get(IEnumerable<ConnectorExportDto> connectors, IEnumerable<Portal2.Dto.ImportExport.WorkflowExportDto> workflows)
    {
        return new ImportMapperInput
        {
            Connectors = connectors?.Select(x => new ConnectorImportInput
            {
                SourceName = x.Name
            }).ToList() ?? [],

            Workflows = workflows?.Select(x => new WorkflowImportInput
            {
                SourceId = x.Id,
                SourceName = x.Name,
                TargetIsUserWorkflow = x.TargetIsUserWorkflow
            }).ToList() ?? []
        };
    }

    public ImportMapperInput Get(ExportContainerDto<TabExportDto> data)
    {
        var importMapperInput = new ImportMapperInput();

        // Any other export type returns empty lists with a NotTabImportFile validation issue
        // instead of throwing.
        if (data.Type == ExportElement.Tabs)
        {
            var connectors = data.GetConnectors();
            var navigationItems = data.GetWorkflows();

            navigationItems = FilterWorkflowsByType(navigationItems);

            // Workflow entries come from each item's OldWorkflow and are sorted by workflow type;
            // connectors keep the order GetConnectors returns.
            importMapperInput = new ImportMapperInput
            {
                Connectors = connectors?.Select(x => new ConnectorImportInput
                {
                    SourceName = x.Name
                }).ToList() ?? [],

                Workflows = navigationItems?.Select(x => new WorkflowImportInput
                {
                    SourceWorkflowType = x.OldWorkflow.WorkflowType,
                    SourceId = x.OldWorkflow.WorkflowId.ToString(),
                    SourceName = x.OldWorkflow.Name
                }).OrderBy(x => x.SourceWorkflowType).ToList() ?? []
            };
        }
        else
        {
            importMapperInput.ValidationIssues.Add("NotTabImportFile");
        }

        return importMapperInput;
    }

    private List<WorkflowImportDto> FilterWorkflowsByType(List<WorkflowImportDto> workflows)
    {
        var notSupportedTypes = new List<string>()
        {
            WorkflowType.DropMarker,
            WorkflowType.CreateDependency,
            WorkflowType.CreateNewMarker,
            WorkflowType.CreateTask,
            WorkflowType.DeleteDependency,
            WorkflowType.DeleteTask,
            WorkflowType.OverlayDataSource
        };

        // Removes workflows whose OldWorkflow type is one of the seven listed, keeping the rest in
        // their original order.
        return workflows.Where(x => !notSupportedTypes.Contains(x.OldWorkflow.WorkflowType)).ToList();
    }
}
