/*
 * Runs a step's script against the current trinkets. The single result is returned as one output
 * named by the step's target variable. Any exception thrown while building or running the script
 * becomes a design failure that carries the exception's message. Packing keeps only the base
 * state.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step {
	public class ScriptStepInstance : SingleConnectionStepInstance, ICanBePacked {
		public ScriptStepInstance(ScriptStep step)
			: base(step) {
		}
		protected ScriptStep ScriptStep {
			get { return (ScriptStep)Step; }
		}

		protected override ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure> Output(ITrinketSpace trinkets, IExecutionContext context, TimeMeasurement measurement) {
			var script = new FlowScriptProgram(ScriptStep.Script);

			try {
				// The callback adds types inferred from the workflow's global type space, or from
				// an empty sequence when that space is null.
				Trinket result = script.Execute(trinkets, s => AutomaticTypes.AddInferredTypes(Step.Workflow.GlobalTypeSpace ?? Enumerable.Empty<ComplexVariable>(), s));
				return new[] {new NamedTrinket(ScriptStep.TargetVariableName, result)};
			} catch (Exception e) {
				// The failure converts implicitly to the method's result-or-failure return type.
				return new WorkflowDesignFailure(e.Message, Step);
			}
		}

		#region Serialization support
		#pragma warning disable 618
		public ScriptStepInstance(PackedScriptStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext) {
		}

		PackingContainer ICanBePacked.Pack(PackingContext packingContext) {
			return new PackedScriptStepInstance().WithParent(Pack(packingContext));
		}
		#pragma warning restore
		#endregion
	}
}
