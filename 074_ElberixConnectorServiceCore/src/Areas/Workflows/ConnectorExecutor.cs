/*
 * Runs one connector task inside a workflow by putting a request on the execution queue and
 * waiting for its reply. The executor is built from the incoming request message and the compiled
 * task collection. It copies the user, credentials, trigger flag and client access token from that
 * message onto each outgoing message. ExecuteAsync looks up the task, parses its command element
 * with ConnectorServiceTask and serializes the arguments to JSON. It then queues a synchronous
 * request and turns the response back into one named value, typed by the task's output variable.
 */
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Shared.Execution;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Workflows;

public class ConnectorExecutor : IConnectorTaskExecutor
{
    /// <summary>
    /// The originating request, read on every call for the user, credentials, trigger flag and
    /// access token of the outgoing message.
    /// </summary>
    private readonly ExecutionRequestMessage workflowExecutionRequestMessage;
    private readonly IExecutionQueueService executionQueueService;
    private readonly ConnectorTaskCollection taskCollection;
    private readonly Guid connectorId;
    private readonly IRequestContext requestContext;

    public ConnectorExecutor(ExecutionRequestMessage workflowExecutionRequestMessage, IExecutionQueueService executionQueueService, ConnectorTaskCollection taskCollection, IRequestContext requestContext)
    {
        this.workflowExecutionRequestMessage = workflowExecutionRequestMessage;
        this.executionQueueService = executionQueueService;
        this.taskCollection = taskCollection;
        // Captured once from the original message, so every outgoing message targets the same
        // connector.
        this.connectorId = workflowExecutionRequestMessage.ConnectorId;
        this.requestContext = requestContext;
    }

    public async Task<IEnumerable<NamedTrinket>> ExecuteAsync(IExecutionContext runtimeContext, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId, string connectorName, string designerLabel, ITrinketSpace? arguments, CancellationToken cancellationToken)
    {
        var connectorTask = taskCollection.ConnectorTasks[connectorTaskId];
        var task = ConnectorServiceTask.ParseTask(connectorTask.CommandElement);
        // Arguments are passed to the connector as a JSON string, built with the runtime context's
        // Treasurer.
        string parameters = await Utils.TransformTrinketSpaceToJson(arguments, runtimeContext.Treasurer);

        // Starts empty and is not filled here, so the outgoing message carries no binary data.
        Dictionary<Guid, byte[]> files = new();

        ExecutionRequestMessage message = new()
        {
            FlowUser = workflowExecutionRequestMessage.FlowUser,
            CorrelationId = requestContext.CorrelationId,
            OperationInformation = task.TaskConfig,
            ConnectorId = connectorId,
            Parameters = parameters,
            BinaryData = files,
            TargetName = connectorTask.TargetVariableName,
            Username = workflowExecutionRequestMessage.Username,
            Password = workflowExecutionRequestMessage.Password,
            IsTrigger = workflowExecutionRequestMessage.IsTrigger,
            CreationTime = DateTime.UtcNow,
            ClientAccessToken = workflowExecutionRequestMessage.ClientAccessToken,
            ClientAccessTokenType = workflowExecutionRequestMessage.ClientAccessTokenType
        };

        // A new synchronization id is made for each call and sent with the request to the call
        // that waits for the response.
        var synchronizationId = Guid.NewGuid();
        var responseQueueItem = await executionQueueService.AddSynchronousRequestAndWaitForResponse(new()
        {
            Message = message, RequestContext = requestContext, SynchronizationId = synchronizationId
        }, cancellationToken);

        // Null when the task has no output variable, its type is None, or the target name is
        // blank; the type collection then stays null.
        WorkflowVariable? target = task.GetOutputVariable(connectorTask.TargetVariableName);

        TypeComplexContents? typeCollection = null;

        if (target is {})
        {
            typeCollection = new TypeComplexContents();
            typeCollection.Add(target, null);
        }
        // The response is converted with the output variable's type when one exists, otherwise
        // with no type information.
        var namedTrinkets =
            Utils.TransformToTrinketDictionary(responseQueueItem.Message.Response, runtimeContext.Treasurer, typeCollection);

        // The result always holds exactly one value, named after the task's target variable and
        // read from the converted response under that name.
        return new[] {new NamedTrinket(connectorTask.TargetVariableName, await namedTrinkets.Read(connectorTask.TargetVariableName))};
    }
}
