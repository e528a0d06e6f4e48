/*
 * Runs one workflow execution to completion on the calling thread. The first constructor builds a
 * fresh starting state from the workflow's first entry point, and the second resumes a delivered
 * execution from its own state and trinkets. Run drives a Walk from that start state, passing the
 * neighborhood and measurement to each step, until the walk stops walking. On arrival it returns
 * the public properties as strings and the end result if the walk ended. On failure it throws.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Machine
{
    /// <summary>
    /// Das ist eine selbstständige Ausführung eines Workflows.
    /// </summary>
    public class MachineWorkflowExecution
    {
        /// <summary>
        /// For a fresh start, the caller's input is chained with the context's common trinkets. If
        /// the first user entry point allows a parameterless start, its start parameters are also
        /// chained in as empty trinkets, between the input and the common trinkets.
        /// </summary>
        public MachineWorkflowExecution(Workflow workflow, IExecutionContext context, IExecutionNeighborhood neighborhood, ITrinketSpace input)
        {
            this.workflow = workflow;
            var userEntryPointOrNull = workflow.EntryPoints.OfType<UserEntryPoint>().FirstOrDefault();
            if (userEntryPointOrNull != null && userEntryPointOrNull.AllowParameterlessStart)
                input = new ChainedTrinketSpace(input, new ChainedTrinketSpace(userEntryPointOrNull.StartParameters.ToEmptyTrinkets(), context.CommonTrinkets));
            else input = new ChainedTrinketSpace(input, context.CommonTrinkets);

                // The start state uses the first entry point of any kind, which need not be the
                // user entry point checked above; First throws if the workflow has no entry
                // points.
                this.startState = InitialRestingState.Create(context.ExecutionIdentity, workflow.EntryPoints.First(), input, context);
            this.context = context;
            this.neighborhood = neighborhood;
        }

        /// <summary>
        /// Resumes a delivered execution: the start state is built from the execution and its
        /// stored trinkets, and the workflow comes from the execution, not from a caller.
        /// </summary>
        public MachineWorkflowExecution(DeliverableWorkflowExecution execution, IExecutionContext context, IExecutionNeighborhood neighborhood)
        {
            this.startState = PickupRestingState.Create(execution, context, execution.Trinkets);
            this.context = context;
            this.neighborhood = neighborhood;
            this.workflow = execution.Workflow;
        }


        private readonly IExecutionContext context;
        private readonly IExecutionNeighborhood neighborhood;

        private readonly Stack<TrinketDictionary> workflowTrinketStack = new Stack<TrinketDictionary>();

        private readonly RestingState startState;
        private readonly Workflow workflow;

        public RecordTrinket Run(TimeMeasurement measurement)
        {
            var publicProperties = new Dictionary<string, string>();
            // The public properties produced by the full overload are discarded here.
            return Run(measurement, out publicProperties);
        }
        
        public RecordTrinket Run(TimeMeasurement measurement, out Dictionary<string, string> publicProperties)
        {
            // The walk begins at the start state and its last step instance, under the context's
            // execution identity.
            var walk = new Walk(context.ExecutionIdentity, startState, startState.LastStepInstance, context, startState);
            // Each Next call advances the walk; the loop ends as soon as the status is anything
            // other than Walking.
            while (walk.Status == Walk.WalkStatus.Walking)
            {
                walk.Next(neighborhood, measurement);
            }
            if (walk.Status == Walk.WalkStatus.Arrived)
            {
                var publicPropertiesTrinketSpace = workflow.ResolvePublicProperties(walk.CurrentTrinkets);
                // Each public property becomes the string form of its native value; duplicate
                // names in the resolved space would make ToDictionary throw.
                publicProperties = publicPropertiesTrinketSpace.Names.ToDictionary(n => n, n => publicPropertiesTrinketSpace.Read(n).ToNativeType().ToString());
                // An arrival state that is not an end yields null instead of a result.
                return walk.ArrivalState.IsEnd() ? walk.ArrivalState.AsEnd().ResultOrNull : null;
            }
            else if (walk.Status == Walk.WalkStatus.Failure)
            {
                // The walk's failure is carried in the exception; any status other than Arrived or
                // Failure ends in NotImplementedException.
                throw new MachineWorkflowFailureException(walk.Failure);
            }
            else throw new System.NotImplementedException();
        }
    }
}
