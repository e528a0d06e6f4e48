/*
 * Provides a step whose single output is the table data stored on the step, under the step's
 * variable name; SingleConnectionStepInstance.Next then carries that output along the one
 * connection. Packing wraps the base packed form as the Parent of a PackedTableStepInstance. The
 * packed constructor reads that Parent back, so both sides must agree on this nesting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class TableStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
	{
		public TableStepInstance(TableStep step)
			: base(step)
		{ }

		public TableStep TableStep => (TableStep) Step;

		protected override Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(
			ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
		{
			// Output never fails and does not read the trinket space or the context, so it yields
			// the same data on every run.
			return Task.FromResult(new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(
				new NamedTrinket(TableStep.VariableName, TableStep.Data).One()));
		}

		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			return new PackedTableStepInstance().WithParent(Pack(packingContext));
		}

		public TableStepInstance(PackedTableStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{ }

		internal TableStepInstance(WorkflowStepInstanceContainer container, PackingContext packingContext,
			WorkflowStep workflowStep)
			: base(container, packingContext, workflowStep)
		{ }
	}
}
