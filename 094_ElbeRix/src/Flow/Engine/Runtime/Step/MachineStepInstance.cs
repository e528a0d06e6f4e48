/*
 * Runs a machine step. When both the execution context and the step's lane allow offline running,
 * it evaluates the step's offline script locally, or yields no output if the step has no offline
 * script. Otherwise it resolves the parameter templates against the current trinkets and hands
 * them to the context's connector task executor. An exception from either path is returned as a
 * WorkflowConnectorFailure instead of being thrown. The client message given at construction is
 * kept and round-trips through PackedMachineStepInstance.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class MachineStepInstance : SingleConnectionStepInstance, ICanBePacked
    {
        public MachineStepInstance(MachineStep step, string clientMessage)
            : base(step)
        {
            ClientMessage = clientMessage;
        }

        public string ClientMessage { get; private set; }

        public MachineStep MachineStep => (MachineStep)Step;

        /// <summary>
        /// Reversibility comes from the step model, not from this instance.
        /// </summary>
        public override bool IsReversible => MachineStep.IsReversible;

        protected override ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> Output(
            ITrinketSpace trinkets,
            IExecutionContext context,
            TimeMeasurement measurement
        )
        {
            try
            {
                // Both conditions are required; if the context is offline capable but the lane is
                // not, the connector path is taken.
                if (context.IsOfflineCapable && MachineStep.Lane.CanRunOffline)
                {
                    if (MachineStep.HasOfflineScript)
                    {
                        var script = new FlowScriptExpression(MachineStep.OfflineScript);
                        // The script result becomes the only output, named by the step's target
                        // variable.
                        var trinket = script.Evaluate(trinkets);

                        var output = new[] { new NamedTrinket(MachineStep.TargetVariableName, trinket) };

                        return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(output);
                    }
                    else
                    {
                        return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(
                            Enumerable.Empty<NamedTrinket>());
                    }
                }
                else
                {
                    // Each template becomes one parameter keyed by its name. ToDictionary throws
                    // if two templates share a parameter name, and the catch below turns that into
                    // a connector failure.
                    var parameters = new TrinketDictionary(
                        MachineStep.ParameterTemplates.ToDictionary(
                            t => t.ParameterName,
                            t => t.TemplateString.ResolveToTrinket(trinkets)
                        )
                    );

                    var output = context.ConnectorTaskExecutor.Execute(
                        context,
                        MachineStep.Workflow.MainIdentity,
                        MachineStep.Workflow.MainVersion,
                        MachineStep.ConnectorTaskId,
                        MachineStep.ConnectorName,
                        parameters,
                        measurement
                    );

                    return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(output);
                }
            }
            catch (Exception exc)
            {
                // The cast makes overload resolution pick the failure-side constructor of the
                // result type.
                return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(
                    (WorkflowFailure)new WorkflowConnectorFailure(
                        MachineStep,
                        exc
                    )
                );
            }
        }

        #region ICanBePacked

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new PackedMachineStepInstance {
                ClientMessage = ClientMessage
            }.WithParent(Pack(packingContext));
        }

        public MachineStepInstance(PackedMachineStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            ClientMessage = packed.ClientMessage;
        }

        #endregion
    }
}
