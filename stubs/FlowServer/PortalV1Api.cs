// Stand-in for the Flow server (part of stubs/FlowServer): the calls of the Portal v1 web app (123, through 121's services).
using ElbeRix.Flow.Communication.DC.Extensions;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using SharedPortalUserLogin = ElbeRix.Flow.Communication.DC.Portal.SharedPortalUserLogin;
using SharedPortalWorkflowExecution = ElbeRix.Flow.Communication.DC.Portal.SharedPortalWorkflowExecution;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using Elberix.Flow.Client.Portal2.Server.Communication.Failures;

/// <summary>
/// The calls of the Portal v1 web app (121's workflow, data-source and environment services): the portal's
/// workflows as trees (all, machine ones, data sources), the served menus as the portal's menus, runs, and the users' logins.
/// </summary>
public partial class FlowServerState
{
    private object HandlePortalV1(string apiMethod, FlowCall call) => apiMethod switch
    {
        "PortalWorkflowGetAllWorkflowItems" => WithPortalSitting(call, _ => Ok(WorkflowItems(new SharedPortalWorkflowRequest
            { UserWorkflow = true, MachineWorkflow = true, DataSourceWorkflows = true, DataSourceWithPagingAndFilteringWorkflow = true }))),
        "PortalWorkflowGetMachineWorkflowItems" => WithPortalSitting(call, _ => Ok(WorkflowItems(new SharedPortalWorkflowRequest { MachineWorkflow = true }))),
        "PortalDataSourceGetDataSourceWorkflowList" => WithPortalSitting(call, _ => Ok(WorkflowItems(new SharedPortalWorkflowRequest
            { DataSourceWorkflows = true, DataSourceWithPagingAndFilteringWorkflow = true }))),
        // the portal's workflows; the data-source ones only with INCLUDE_DATA_SOURCE_ITEMS true
        "PortalDataSourceGetDataSourceWorkflowItems" => WithPortalSitting(call, _ => Ok(WorkflowItems(new SharedPortalWorkflowRequest { UserWorkflow = true, MachineWorkflow = true,
            DataSourceWorkflows = bool.TryParse(call["INCLUDE_DATA_SOURCE_ITEMS"], out var include) && include, DataSourceWithPagingAndFilteringWorkflow = include }))),
        "PortalFlowEnvironmentGetPortalMenus" => WithPortalSitting(call, _ => Ok(Menus().Select(m => new PortalMenu
            { Id = m.Identifier.ToString(), Title = m.Title.LanguageOrFirstOrEmptyValue(call["LANGUAGE_CODE"]) }))),
        // A run is recorded as a job of the user (the stand-in runs no portal workflow).
        "PortalExecutionRunMachineWorkflow" => WithPortalSitting(call, sitting => call.Read<SharedPortalWorkflowExecution>() is { } run
            ? WithWorkflow(run.WorkflowIdentity.ToString(), w => Ok(StartJob(w, sitting, run.Input).Identifier.ToString())) : Fail(FlowServerFailureReason.ServerCrush, "No execution.")),
        // the users' logins and full names (the news viewer names the authors of comments by them)
        "PortalUsersAccessGetUserLogins" => WithPortalSitting(call, _ => Ok(users.Select(u => new SharedPortalUserLogin { Login = u.Login, FullUserName = u.FullName }).ToList())),
        _ => null
    };
}
