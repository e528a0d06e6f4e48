/*
 * Runs a machine step either locally, by evaluating its offline script, or remotely, by executing
 * a connector task through the execution context. NextAsync and the Output override share the
 * OutputAsync path. NextAsync turns the named results into a transition to the step's connection
 * target. Exceptions raised while the step runs are returned as a WorkflowConnectorFailure instead
 * of being thrown. ClientMessage is set by every constructor and is the only field this class adds
 * to the packed form.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class MachineStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public MachineStepInstance(MachineStep step, string clientMessage)
            : base(step)
        {
            this.ClientMessage = clientMessage;
        }

        public string ClientMessage { get; }
        public MachineStep MachineStep => (MachineStep)Step;

        public override bool IsReversible => MachineStep.IsReversible;

        public override async Task<WorkflowTransitionOrFailure> NextAsync(
            ITrinketSpace trinkets,
            IExecutionContext context,
            IReadOnlyExecutionNeighborhood neighborhood,
            System.Collections.Generic.IEnumerable<WorkflowStepInstance> trail,
            CreationType creationType,
            TimeMeasurement measurement,
            CancellationToken cancellationToken)
        {
            // A cancellation requested before the step starts ends the call here with
            // OperationCanceledException, before any output is produced.
            cancellationToken.ThrowIfCancellationRequested();
            measurement.LogContextDebug("MachineStepInstance -> Next.");
            var outcome = await OutputAsync(trinkets, context, cancellationToken);
            // A failure is returned as it is, and no transition is built.
            if (outcome.IsFailure)
                return outcome.Failure;

            // A step without a connection gives a null target. ToDictionary throws on duplicate
            // trinket names, and that exception is raised outside OutputAsync's try block, so it
            // propagates.
            return new WorkflowTransition(
                Step.Connection?.Target,
                outcome.Result.ToDictionary(x => x.Name, x => x.Trinket));
        }

        protected override Task<ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            // The base signature has no token, so this path runs with a default CancellationToken
            // and cannot be cancelled.
            return OutputAsync(trinkets, context, default);
        }

        private async Task<ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure>> OutputAsync(
            ITrinketSpace trinkets,
            IExecutionContext context,
            CancellationToken cancellationToken)
        {
            // This check sits before the try, so an early cancellation is thrown. A cancellation
            // that surfaces later from the executor is caught below and wrapped like any other
            // exception.
            cancellationToken.ThrowIfCancellationRequested();
            try
            {
                // Both conditions must hold to take the offline branch. If either is false, the
                // connector task runs even when an offline script exists.
                if (context.IsOfflineCapable
                    && MachineStep.Lane.CanRunOffline)
                {
                    // The script's single result is stored under TargetVariableName. An
                    // offline-capable step with no script produces no outputs, so the transition
                    // carries no variables.
                    if (MachineStep.HasOfflineScript)
                    {
                        var offlineProgram = new FlowScriptExpression(MachineStep.OfflineScript);
                        var result = await offlineProgram.Evaluate(trinkets);
                        return new[] { new NamedTrinket(MachineStep.TargetVariableName, result) };
                    }
                    else
                    {
                        return new ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure>(Enumerable.Empty<NamedTrinket>());
                    }
                }
                else
                {
                    var parameters = new TrinketDictionary();
                    // Each template is resolved against the current trinkets one after another, in
                    // ParameterTemplates order, before the connector is called.
                    foreach (var param in MachineStep.ParameterTemplates)
                    {
                        parameters.Add(param.ParameterName, await param.TemplateString.ResolveToTrinket(trinkets));
                    }

                    // The connector is identified by the workflow's main identity and version
                    // together with the step's task id, connector name and designer label. The
                    // executor's result is used directly as the output list.
                    return new ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure>(await context.ConnectorTaskExecutor.ExecuteAsync(
                        context,
                        MachineStep.Workflow.MainIdentity,
                        MachineStep.Workflow.MainVersion,
                        MachineStep.ConnectorTaskId,
                        MachineStep.ConnectorName,
                        MachineStep.DesignerLabel,
                        parameters,
                        cancellationToken));
                }
            }
            catch (System.Exception ex)
            {
                // The failure keeps both the step and the exception, so the caller can tell which
                // step failed.
                return new WorkflowConnectorFailure(MachineStep, ex);
            }
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
            => new Packed.PackedMachineStepInstance { ClientMessage = ClientMessage }.WithParent(Pack(packingContext));

        public MachineStepInstance(Packed.PackedMachineStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            ClientMessage = packed.ClientMessage;
        }

        internal MachineStepInstance(WorkflowStepInstanceContainer container, string clientMessage,
            PackingContext context, MachineStep machineStep)
            : base(container, context, machineStep)
        {
            ClientMessage = clientMessage;
        }
    }
}
