/*
 * Gives steps with at most one outgoing connection a shared Next. Subclasses override Output to
 * produce named trinkets or a failure, and Next either returns that failure or sends the trinkets
 * as a dictionary on the transition to the connection target.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public abstract class SingleConnectionStepInstance : WorkflowStepInstance
	{
		protected SingleConnectionStepInstance(SingleConnectionStep step) : base(step) {
		}
		public SingleConnectionStep Step {
			get {
				return (SingleConnectionStep)base.Step;
			}
		}
		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement)
		{
			measurement.LogContextDebug("SingleConnectionStepInstance -> Next.");
			// A failure from Output stops here, and no transition is built.
			var result = Output(trinkets, context, measurement);
			if (result.IsFailure) {
				return result.Failure;
			}
			// With no connection, a null transition is returned and the outputs are dropped. Two
			// outputs with the same Name make ToDictionary throw.
			return Step.Connection == null ? WorkflowTransition.NullTransition() : new WorkflowTransition(Step.Connection.Target, result.Result.ToDictionary(x => x.Name, x => x.Trinket));
		}
		/// <summary>
		/// The default produces no variables. Subclasses override this to add outputs or to fail.
		/// </summary>
		protected virtual ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> Output(ITrinketSpace trinkets, IExecutionContext context, TimeMeasurement measurement)
		{
			return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(Enumerable.Empty<NamedTrinket>());
		}
		protected SingleConnectionStepInstance(PackedWorkflowStepInstance packed, PackingContext packingContext)
			: base(packed, packingContext)
		{
		}
	}
}
