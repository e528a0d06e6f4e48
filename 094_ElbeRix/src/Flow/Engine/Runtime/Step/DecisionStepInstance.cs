/*
 * Chooses where a decision step goes by testing its connections' rule sets against the current
 * trinkets. It passes no variables on, and packs only the generic step data.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class DecisionStepInstance : WorkflowStepInstance, ICanBePacked
	{
		public DecisionStepInstance(DecisionStep step) : base(step)
		{
		}
		public DecisionStep DecisionStep {
			get {
				return (DecisionStep) Step;
			}
		}
		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood nursery, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement)
		{
			// FirstOrDefault makes the connection order significant. If two rule sets both pass,
			// the earlier connection wins.
			var connection = DecisionStep.Connections.FirstOrDefault(c => c.RuleSet.Evaluate(trinkets));
			if (connection != null) {
				return new WorkflowTransition(connection.Target);
			} else if (DecisionStep.FallbackConnectionOrNull != null) {
				return new WorkflowTransition(DecisionStep.FallbackConnectionOrNull.Target);
			}
			// If no rule passes and there is no fallback, the result is a design failure rather
			// than an exception.
			return new WorkflowDesignFailure("Decision step couldn't select an output.", Step);
		}
		public PackingContainer Pack(PackingContext packingContext)
		{
			return base.Pack(packingContext);
		}
		/// <summary>
		/// Takes the generic packed form directly, since packing adds no decision-specific fields.
		/// </summary>
		public DecisionStepInstance(PackedWorkflowStepInstance packed, PackingContext context)
			: base(packed, context)
		{
		}
	}
}
