/*
 * Merges the connector and workflow mappings from several import files into one list per kind,
 * keyed by source name, and records for each entry the files that mention it. Each UpdateMappings
 * call adds one file's mappings. The first mapping seen for a source name is kept, and later ones
 * only add their file name. ConnectorsMappingValidation and WorkflowMappingValidation pair a
 * mapping with that file list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ValidationMapperOutput
{
    public List<ConnectorsMappingValidation> Connectors { get; set; }
    public List<WorkflowMappingValidation> Workflows { get; set; }
    public List<string> ValidationIssues { get; set; }
    public ValidationMapperOutput()
    {
        Connectors = new List<ConnectorsMappingValidation>();
        Workflows = new List<WorkflowMappingValidation>();
        ValidationIssues = new List<string>();
    }

    /// <summary>
    /// A null mapping input changes nothing. Example: file A with connector X, then file B with X
    /// and Y, leaves X listed in [A, B] and Y in [B].
    /// </summary>
    public void UpdateMappings(ImportMapperInput connectorsAndWorkflowsMapping, string includeInFile)
    {
        
        if (connectorsAndWorkflowsMapping != null )
        {
            foreach (var connector in connectorsAndWorkflowsMapping.Connectors)
            {
                // Matches on SourceName with ordinal, case-sensitive equality. The stored Mapping
                // stays the first one seen, even if a later file maps the same source to a
                // different target.
                var conn = Connectors.FirstOrDefault(conn => conn.Mapping.SourceName == connector.SourceName);
                if (conn == null)
                {
                    ConnectorsMappingValidation newConnector = new ConnectorsMappingValidation(connector, includeInFile);
                    Connectors.Add(newConnector);
                }
                else
                {
                    // The file name is added with no duplicate check, so passing the same file
                    // twice lists it twice.
                    conn.IncludedInFiles.Add(includeInFile);
                }
        
            }
            
            // Workflows are merged the same way as connectors, in their own list.
            foreach (var workflow in connectorsAndWorkflowsMapping.Workflows)
            {
                var conn = Workflows.FirstOrDefault(conn => conn.Mapping.SourceName == workflow.SourceName);
                if (conn == null)
                {
                    WorkflowMappingValidation newWorkflow = new WorkflowMappingValidation(workflow, includeInFile);
                    Workflows.Add(newWorkflow);
                }
                else
                {
                    conn.IncludedInFiles.Add(includeInFile);
                }
        
            }
        }
    }
}

public class ConnectorsMappingValidation
{
    public ConnectorImportInput Mapping { get; set; }
    public List<string> IncludedInFiles { get; set; }

    /// <summary>
    /// Starts the file list with the file in which this mapping was first seen.
    /// </summary>
    public ConnectorsMappingValidation(ConnectorImportInput mapping, string fileName)
    {
        IncludedInFiles = new List<string> { fileName };
        Mapping = mapping;
    }
}
public class WorkflowMappingValidation
{
    public WorkflowImportInput Mapping { get; set; }
    public List<string> IncludedInFiles { get; set; }
    public WorkflowMappingValidation(WorkflowImportInput mapping, string fileName)
    {
        IncludedInFiles = new List<string> { fileName };
        Mapping = mapping;
    }
}
/// <summary>
/// Pairs a source workflow (id, name, type) with a target workflow (id, name, user-workflow flag).
/// </summary>
public class WorkflowImportInput
{   
    public string TargetId { get; set; }
    public string TargetName { get; set; }
    public bool TargetIsUserWorkflow { get; set; }
    public string SourceId { get; set; }
    public string SourceName { get; set; }
    public string SourceWorkflowType { get; set; }

}
