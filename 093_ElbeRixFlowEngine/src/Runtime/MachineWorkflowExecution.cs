/*
 * Runs a workflow to completion by walking its states from a resting start state. Instances are
 * built only through the two Create factories. One starts fresh from the workflow's first entry
 * point with the given input, and the other resumes a delivered execution from its trinkets. Each
 * factory sets startState after construction, and RunAsync needs it. When the walk arrives, public
 * properties are collected as strings and returned with the end result; a failed walk becomes a
 * MachineWorkflowFailureException.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Context;
    using Data;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Extensions;
    using Model.Variables;
    using State;
    using State.Extensions;
    using Communication;
    using Model;
    using Scripting;
    using Trinket = Data.Trinket;

    public class MachineWorkflowExecution
    {
        private RestingState startState;
        private readonly IExecutionContext context;
        private readonly IExecutionNeighborhood neighborhood;
        private readonly Workflow workflow;


        public static async Task<MachineWorkflowExecution> Create(Workflow workflow, IExecutionContext context,
            IExecutionNeighborhood neighborhood, ITrinketSpace input)
        {
            MachineWorkflowExecution execution = new MachineWorkflowExecution(workflow, context, neighborhood);


            // Only the first UserEntryPoint is examined. When it allows a parameterless start and
            // declares start parameters, the input is chained with empty trinkets for those
            // parameters.
            if (workflow.EntryPoints.OfType<UserEntryPoint>().FirstOrDefault() is { AllowParameterlessStart: true, StartParameters: not null } startProcedure)
            {
                input = new ChainedTrinketSpace(input, await startProcedure.StartParameters.ToEmptyTrinkets());
            }

            // The initial state uses the first entry point of any kind, which need not be the
            // UserEntryPoint checked above.
            execution.startState =
                await InitialRestingState.Create(context.ExecutionIdentity, workflow.EntryPoints.First(), input, context);
            return execution;
        }

        public static async Task<MachineWorkflowExecution> Create(DeliverableWorkflowExecution execution,
            IExecutionContext context, IExecutionNeighborhood neighborhood)
        {
            MachineWorkflowExecution machineExecution = new MachineWorkflowExecution(execution, context, neighborhood);
            machineExecution.startState =
                await PickupRestingState.Create(execution, context, execution.Trinkets);
            return machineExecution;
        }

        private MachineWorkflowExecution(Workflow workflow, IExecutionContext context,
            IExecutionNeighborhood neighborhood)
        {
            this.workflow = workflow;
            this.context = context;
            this.neighborhood = neighborhood;
        }

        private MachineWorkflowExecution(DeliverableWorkflowExecution execution, IExecutionContext context,
            IExecutionNeighborhood neighborhood)
        {
            this.context = context;
            this.neighborhood = neighborhood;
            this.workflow = execution.Workflow;
        }

        public async Task<RunResult> RunAsync(TimeMeasurement measurement, CancellationToken cancellationToken,
            IWalkLogger logger = null)
        {
            // Cancellation is checked once before the walk starts. After that, the token is only
            // handed to each NextAsync call.
            cancellationToken.ThrowIfCancellationRequested();
            Walk walk = new Walk(context.ExecutionIdentity, startState, startState.LastStepInstance, context,
                startState);
            // Each NextAsync call advances the walk, and the loop ends as soon as the status
            // leaves Walking.
            while (walk.Status == Walk.WalkStatus.Walking)
                await walk.NextAsync(neighborhood, CreationType.New, measurement, logger, cancellationToken);


            if (walk.Status == Walk.WalkStatus.Arrived)
            {
                ITrinketSpace publicPropertiesTrinketSpace = await this.workflow.ResolvePublicProperties(walk.CurrentTrinkets);
                // Each public property is read, converted to its native type and then to a string,
                // and stored under its name.
                var results = await publicPropertiesTrinketSpace.Names.ToDictionaryAsyncValue(n => n, async n => (await publicPropertiesTrinketSpace.Read(n)).ToNativeType().ToString());
                // An arrival that is not an end state returns null. An end state returns the
                // record result, which may itself be null.
                if (walk.ArrivalState.IsEnd()) return new RunResult() {RecordTrinket = walk.ArrivalState.AsEnd().ResultOrNull, PublicProperties = results};
                return null;
            }

            if (walk.Status == Walk.WalkStatus.Failure)
            {
                throw new MachineWorkflowFailureException(walk.Failure);
            }

            throw new System.NotImplementedException();
        }

        public class RunResult
        {
            public RecordTrinket RecordTrinket { get; set; }

            public Dictionary<string, string> PublicProperties { get; set; }
        }
    }
}
