/*
 * Emits the table data stored on the step model as its only output, named by the step's variable
 * name. The incoming trinkets and context are not read. Packing keeps only the base state, because
 * the table is restored from the step.
 */
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step {
	/// <summary>
	/// Represents a running table step.
	/// </summary>
	public class TableStepInstance : SingleConnectionStepInstance, ICanBePacked {
		/// <summary>
		/// Provides a new Table-step instance.
		/// </summary>
		/// <param name="step">Step to create instance from.</param>
		public TableStepInstance(TableStep step)
			: base(step) {
		}
		/// <summary>
		/// The data model of the instance.
		/// </summary>
		public TableStep TableStep {
			get { return (TableStep)Step; }
		}

		protected override ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure> Output(ITrinketSpace trinkets, IExecutionContext context, TimeMeasurement measurement) {
			var table = new NamedTrinket(TableStep.VariableName, TableStep.Data);
			// One() wraps the named trinket as a one-element sequence for the result.
			return new ResultOrFailure<System.Collections.Generic.IEnumerable<NamedTrinket>, WorkflowFailure>(table.One());
		}

		#region Serialization support
		#pragma warning disable 618
		public TableStepInstance(PackedTableStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext) {
		}

		/// <summary>
		/// The packed container has no fields of its own, so unpacking restores the table from
		/// TableStep.Data.
		/// </summary>
		PackingContainer ICanBePacked.Pack(PackingContext packingContext) {
			return new PackedTableStepInstance().WithParent(Pack(packingContext));
		}
		#pragma warning restore
		#endregion
	}
}
