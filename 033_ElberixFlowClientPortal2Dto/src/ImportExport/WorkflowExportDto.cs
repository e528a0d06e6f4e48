/*
 * Exported workflow reference: an id, a name and a user-workflow flag.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class WorkflowExportDto
{
    public string Id { get; set; }
    public string Name { get; set; }
    public bool TargetIsUserWorkflow { get; set; }
}
