/*
 * Collects the connector and workflow mappings chosen for an import, plus validation issue
 * messages. All three lists start empty, so none is null after construction.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ImportMapperInput
{
    public List<ConnectorImportInput> Connectors { get; set; }
    public List<WorkflowImportInput> Workflows { get; set; }
    public List<string> ValidationIssues { get; set; }

    public ImportMapperInput()
    {
        Connectors = new List<ConnectorImportInput>();
        Workflows = new List<WorkflowImportInput>();
        ValidationIssues = new List<string>();
    }

}
