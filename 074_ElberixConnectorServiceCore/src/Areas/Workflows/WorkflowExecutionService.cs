/*
 * Runs a stored workflow for one execution request and returns the workflow's result record as
 * JSON. ExecuteWorkflow loads the connector tasks and the workflow by id and converts the request
 * parameters into a trinket dictionary. It then adds the configured input values through
 * MapToWorkflowStuff, runs the workflow and serializes the record it produces. The execution id,
 * repository, request context and queue service are fixed per instance at construction.
 */
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Service.Core.Areas.Workflows
{
    public class WorkflowExecutionService
    {
        /// <summary>
        /// Identifies the run and is passed into each ExecutionContext this instance creates.
        /// </summary>
        private readonly Guid executionId;
        private readonly IWorkflowRepository workflowProvider;
        private readonly IRequestContext requestContext;
        private readonly IExecutionQueueService executionQueueService;

        public WorkflowExecutionService(IWorkflowRepository workflowProvider, Guid executionId, IRequestContext requestContext, IExecutionQueueService executionQueueService)
        {
            this.executionId = executionId;
            this.workflowProvider = workflowProvider;
            this.requestContext = requestContext;
            this.executionQueueService = executionQueueService;
        }

        public async Task<string> ExecuteWorkflow(ExecutionRequestMessage requestMessage, string workflowId, OperationRuntimeConfiguration operationRuntimeConfiguration, CancellationToken cancellationToken)
        {
            ConnectorTaskCollection connectorTask = await this.workflowProvider.GetConnectorTask(workflowId, cancellationToken);
            // The executor holds the request message, queue service, connector tasks and request
            // context, and is given to the execution context created next.
            ConnectorExecutor connector = new ConnectorExecutor(requestMessage, this.executionQueueService, connectorTask, this.requestContext);
            ExecutionContext context = new ExecutionContext(this.executionId, new InMemoryTreasurer(), connector);
            TrinketDictionary trinkets = Utils.TransformToTrinketDictionary(requestMessage.Parameters, new InMemoryTreasurer(), null);
            // Identifiers starting with the marker are skipped. The same dictionary is passed as
            // both target and lookup source, so a fixed mapping can read a request parameter or a
            // value added by an earlier item in this loop.
            foreach (InputParameterRuntimeValue runtimeValue in operationRuntimeConfiguration.InputRuntimeValues.Where(irv => !irv.Identifier.StartsWith("@notFromWorkflow@")))
                await this.MapToWorkflowStuff(trinkets, trinkets, runtimeValue);
            Workflow workflow = await this.workflowProvider.GetWorkflow(workflowId, cancellationToken);
            MachineWorkflowExecution workflowExecution = await MachineWorkflowExecution.Create(workflow, context, new NoNeighborHood(), trinkets);
            MachineWorkflowExecution.RunResult runResult = await workflowExecution.RunAsync(new TimeMeasurement(null), cancellationToken);
            return await Utils.TransformTrinketSpaceToJson(runResult.RecordTrinket.ToTrinketSpace(), new InMemoryTreasurer(), null);
        }

        /// <summary>
        /// Adds one configured input value to trinketDictionary under its identifier, chosen by
        /// mode. Nested values of records and tables are built recursively into a fresh dictionary,
        /// while fixed mappings at any depth look up in outer.
        /// </summary>
        private async Task MapToWorkflowStuff(TrinketDictionary trinketDictionary, TrinketDictionary outer, InputParameterRuntimeValue runtimeValue)
        {
            // An identifier already present, for example a request parameter of the same name,
            // keeps its existing value and is not replaced.
            if (trinketDictionary.ContainsKey(runtimeValue.Identifier))
                return;
            if (runtimeValue.Mode == RuntimeMode.FixedMapping)
            {
                // Braces are stripped from both ends of the expression before the lookup, so
                // "{orderId}" reads the entry "orderId".
                trinketDictionary.Add(runtimeValue.Identifier, outer[runtimeValue.MappingExpression.Trim(new char[2]
                {
                    '{',
                    '}'
                })]);
            }
            else
            {
                if (runtimeValue.Mode == RuntimeMode.StaticValue)
                {
                    trinketDictionary.Add(runtimeValue.Identifier, new StringTrinket(runtimeValue.Value));
                    return;
                }
                if (runtimeValue.Mode == RuntimeMode.Record)
                {
                    TrinketDictionary trinketDictionary1 = new TrinketDictionary();
                    foreach (InputParameterRuntimeValue runtimeValue1 in runtimeValue.ComplexContent)
                        await this.MapToWorkflowStuff(trinketDictionary1, outer, runtimeValue1);
                    RecordTrinket trinket = new RecordTrinket(trinketDictionary1);
                    trinketDictionary.Add(runtimeValue.Identifier, trinket);
                }
                else
                {
                    if (runtimeValue.Mode == RuntimeMode.CustomTable)
                    {
                        TrinketDictionary trinketDictionary1 = new TrinketDictionary();
                        foreach (InputParameterRuntimeValue runtimeValue2 in runtimeValue.ComplexContent)
                            await this.MapToWorkflowStuff(trinketDictionary1, outer, runtimeValue2);
                        // Builds a one-row table: the row holds the nested values, and the column
                        // names are the identifiers of ComplexContent in order.
                        MemoryTableTrinketDataProvider provider = new MemoryTableTrinketDataProvider(new List<Dictionary<string, Trinket>>()
                        {
                            trinketDictionary1.ToDictionary(d => d.Key, d => d.Value)
                        }, runtimeValue.ComplexContent.Select(s => s.Identifier));
                        trinketDictionary.Add(runtimeValue.Identifier, new TableTrinket(provider));
                    }
                    else if (runtimeValue.Mode == RuntimeMode.DynamicReader)
                    {
                        // DynamicReader mode stops the whole execution with an exception, and any
                        // other unmatched mode adds nothing.
                        throw new Exception("Custom table mapping is not supported");
                    }
                }
            }
        }
    }
}
