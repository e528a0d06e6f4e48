namespace Elberix.Connector.Service.Core.Areas.Workflows.UI.Model;

/// <summary>
/// The kind of a server object as the Flow server numbers it in WorkflowAdminGetServerObjects
/// (MetaData.Type); Workflow is the machine workflow a connector service runs.
/// </summary>
public enum FlowServerWorkflowType
{
    User,
    Workflow,
    Fragment
}

/// <summary>
/// The state of a server object version as the Flow server numbers it (Versions[].State);
/// Activated is a published version.
/// </summary>
public enum FlowServerWorkflowState
{
    Created,
    Acquired,
    Committed,
    Activated
}
