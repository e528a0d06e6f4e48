/*
 * Runs an assertion step: when the step's condition evaluates true against the current trinkets,
 * the run fails with the step's message. Otherwise it produces no outputs, and the inherited
 * single-connection logic moves on to the connection target. Packing adds nothing beyond the base
 * step data.
 */
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class AssertionStepInstance : SingleConnectionStepInstance, ICanBePacked
	{
		public AssertionStepInstance(AssertionStep step) : base(step)
		{
		}
		public AssertionStep Step
		{
			get
			{
				return (AssertionStep) base.Step;
			}
		}
		protected override ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> Output(ITrinketSpace trinkets, IExecutionContext context, TimeMeasurement measurement)
		{
			// A true condition is the failing case. The message is resolved in the context's
			// language and returned as a WorkflowAssertionFailure, which converts to the
			// result-or-failure type.
			if (Step.Condition.Evaluate(trinkets)) {
				return new WorkflowAssertionFailure(Step.Message.ResolveToString(trinkets, context.LanguageCode));
			}
			return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(Enumerable.Empty<NamedTrinket>());
		}
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedAssertionStepInstance()
				.WithParent(base.Pack(packingContext));
		}
		/// <summary>
		/// No extra fields exist, so only the parent part of the packed form is read.
		/// </summary>
		public AssertionStepInstance(PackedAssertionStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
		}
	}
}
