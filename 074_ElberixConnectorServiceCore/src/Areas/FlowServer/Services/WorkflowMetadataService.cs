/*
 * Fetches a workflow's name from a flow server. Each call creates a fresh HttpClient, logs it in
 * through Utils.AuthorizeClient, then reads the server object for the workflow id and keeps only
 * its metadata name.
 */
using System.Net.Http.Json;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using FlowServerModel = Elberix.Connector.Service.Core.Areas.FlowServer.Model.FlowServer;

namespace Elberix.Connector.Service.Core.Areas.FlowServer.Services;

public class WorkflowMetadataService
{
    private readonly IHttpClientFactory? httpClientFactory;

    public WorkflowMetadataService(IHttpClientFactory? httpClientFactory)
    {
        this.httpClientFactory = httpClientFactory;
    }

    public async Task<WorkflowMetadataModel> GetWorkflowMetadata(string workflowId, FlowServerModel flowServer, CancellationToken cancellationToken)
    {
        try
        {
            using var httpClient = httpClientFactory.CreateClient();
            // This must run before the GET, because login adds the session header that the request
            // relies on.
            await Utils.AuthorizeClient(flowServer, httpClient, cancellationToken);

            var workflow = await httpClient.GetFromJsonAsync<FlowServerResponse<SharedFlowServerObject>>($"{flowServer.Url.TrimEnd('/')}/WorkflowAdminGetServerObject?ADMIN_SERVER_OBJECT_ID={workflowId}&WITH_ARCHIVE=false", cancellationToken);

            return new WorkflowMetadataModel
            {
                Name = workflow.Result.MetaData.Name,
            };
        }
        catch
        {
            // Any failure here, whether from login, HTTP, JSON or a missing result, returns a
            // placeholder name instead of throwing, so callers always receive a model.
            return new WorkflowMetadataModel
            {
                Name = "Failed to get workflow name (only name of published workflows can be fetched)",
            };
        }
    }
}

public class WorkflowMetadataModel
{
    public string Name { get; set; }
}
