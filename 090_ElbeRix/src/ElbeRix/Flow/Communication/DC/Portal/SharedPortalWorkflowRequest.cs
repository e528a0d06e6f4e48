/*
 * Request for a login's workflows in a language. It has flags for data source, paged and filtered
 * data source, machine, user and menu workflows.
 */
namespace ElbeRix.Flow.Communication.DC.Portal
{
  public class SharedPortalWorkflowRequest
  {
    public string Login { get; set; }

    public string Language { get; set; }

    public bool DataSourceWorkflows { get; set; }

    public bool DataSourceWithPagingAndFilteringWorkflow { get; set; }

    public bool MachineWorkflow { get; set; }

    public bool UserWorkflow { get; set; }

    public bool Menu { get; set; }
  }
}
