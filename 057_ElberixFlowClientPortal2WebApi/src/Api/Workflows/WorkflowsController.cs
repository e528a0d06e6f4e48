/*
 * Handles workflow listing, creation and execution under api/workflows. Listing, output-variable
 * lookup and creation go through the workflow service and are keyed by the caller's sitting key.
 * The header lookup, cancellation and execution calls instead go straight to the session service
 * over REST. Each of those three calls builds the same five headers from the base controller's
 * session values, so any change to that header set has to be made in all three. The three Post
 * overloads are told apart by their route templates.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using Elberix.Flow.Client.Portal2.Services.Workflows;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Execution;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Workflows;

[Route("api/workflows")]
public class WorkflowsController : BaseController
{
    private readonly IWorkflowService workflowService;
    private readonly ISessionServiceRestClient sessionServiceRestClient;

    public WorkflowsController(
        IHeaders headers,
        IWorkflowService workflowService,
        IHeadersReader headersReader,
        ISessionServiceRestClient sessionServiceRestClient
    ) : base(headers, headersReader)
    {
        this.workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
        this.sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
    }

    /// <summary>
    /// Get workflows
    /// </summary>
    /// <param name="dataSourceWithPagingAndFilteringWorkflows">DataSourceWithPagingAndFilteringWorkflows</param>
    /// <param name="dataSourceWorkflows">DataSourceWorkflows</param>
    /// <param name="machineWorkflows">MachineWorkflows</param>
    /// <param name="menus">Menus</param>
    /// <param name="userWorkflows">UserWorkflows</param>
    /// <returns>List of workflow items</returns>
    [HttpGet("{dataSourceWithPagingAndFilteringWorkflows}/{dataSourceWorkflows}/{machineWorkflows}/{menus}/{userWorkflows}")]
    [NcAuthorize]
    public async Task<List<WorkflowTreeItem>> GetWorkflowsByQuery(
        bool dataSourceWithPagingAndFilteringWorkflows,
        bool dataSourceWorkflows,
        bool machineWorkflows,
        bool menus,
        bool userWorkflows)
    {
        // The five route segments are bound as booleans, one per workflow category, and copied
        // into the request together with the caller's login and language.
        var request = new SharedPortalWorkflowRequest
        {
            Login = UserName,
            Language = Language,
            DataSourceWithPagingAndFilteringWorkflow = dataSourceWithPagingAndFilteringWorkflows,
            DataSourceWorkflows = dataSourceWorkflows,
            MachineWorkflow = machineWorkflows,
            Menu = menus,
            UserWorkflow = userWorkflows
        };

        return await this.workflowService.GetWorkflowItemsByParameter(this.SittingKey, request);
    }

    [HttpGet("outputVariables/{workflowIdentity}")]
    [NcAuthorize]
    public async Task<IList<string>> Get(Guid workflowIdentity)
    {
        // An empty identity and any exception both return an empty list, so a caller cannot tell a
        // workflow with no output table variables from a failed lookup.
        try
        {
            if (workflowIdentity == Guid.Empty)
            {
                return new List<string>();
            }

            var workflowConfig = await workflowService.GetDataSourceWorkflowConfig(this.SittingKey, workflowIdentity);
            // The names come from the output part of the data-source workflow configuration.
            return workflowConfig.Output.TableVariableNames;
        }
        catch (Exception)
        {
            return new List<string>();
        }
    }

    [HttpPost]
    [NcAuthorize]
    public Task<Guid> Post([FromBody] SharedPortalWorkflow portalWorkflow)
    {
        // Only type, template, name, input table, input variables and output variable are copied
        // into a new object, so any other field sent in the body never reaches the service.
        SharedPortalWorkflow sharedPortalWorkflow = new SharedPortalWorkflow
        {
            WorkflowType = portalWorkflow.WorkflowType,
            WorkflowTemplate = portalWorkflow.WorkflowTemplate,
            Name = portalWorkflow.Name,
            InputTableName = portalWorkflow.InputTableName,
            InputVariables = portalWorkflow.InputVariables,
            OutputVariable = portalWorkflow.OutputVariable,
        };

        // The service's task is returned without being awaited, and the new workflow's Guid
        // becomes the response.
        return workflowService.CreateWorkflow(SittingKey, sharedPortalWorkflow);
    }

    [HttpPost("headers")]
    public async Task<IEnumerable<ExecutionStart>> Post([FromBody] IEnumerable<string> workflowIds)
    {
        var headers = NcHeaderList.New()
            .SittingKey(SittingKey.ToString())
            .SessionServiceUserName(UserName)
            .SessionKey(SessionKey.ToString())
            .SessionServiceLanguage(Language)
            .DeviceId(DeviceId);

        // The identifiers are wrapped in an execution body before posting, and the session
        // service's list of execution starts is returned as it comes back.
        var body = new InitExecutionBody<IEnumerable<string>>(workflowIds);
        return await sessionServiceRestClient.ExecutePostAsync<IEnumerable<ExecutionStart>>(
            $"api/getWorkflowHeaders",
            headers: headers,
            jsonBody: body
        );
    }

    [HttpPost("execution/cancel")]
    public async Task Post([FromBody] WorkflowCancel model)
    {
        var headers = NcHeaderList.New()
            .SittingKey(SittingKey.ToString())
            .SessionServiceUserName(UserName)
            .SessionKey(SessionKey.ToString())
            .SessionServiceLanguage(Language)
            .DeviceId(DeviceId);

        // Only the job identity from the model is sent. The response is read as a plain object and
        // discarded.
        var body = new CancelExecutionBody<string>(model.JobIdentity);
        await sessionServiceRestClient.ExecutePostAsync<object>(
            $"api/cancel",
            headers: headers,
            jsonBody: body
        );
    }

    [HttpPost("execution/workflow")]
    public async Task<ExecutionStart> ExecuteWorkflow([FromBody] ExecutionWorkflowModel executionWorkflowModel)
    {
        var headers = NcHeaderList.New()
            .SittingKey(SittingKey.ToString())
            .SessionServiceUserName(UserName)
            .SessionKey(SessionKey.ToString())
            .SessionServiceLanguage(Language)
            .DeviceId(DeviceId);

        // The execution model is posted unchanged as the JSON body, and the returned execution
        // start goes straight back to the caller.
        return await sessionServiceRestClient.ExecutePostAsync<ExecutionStart>(
            "api/workflows/workflowExecution",
            headers: headers,
            jsonBody: executionWorkflowModel
        );
    }
}
