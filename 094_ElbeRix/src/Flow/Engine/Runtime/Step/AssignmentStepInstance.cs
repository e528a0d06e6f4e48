/*
 * Evaluates an assignment step's expressions and returns each result as a named trinket.
 * SingleConnectionStepInstance.Next turns these into the variables carried by the transition to
 * the next step. An exception in any expression becomes a design failure naming that expression
 * and the step. Packing stores only the base step data.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Exceptions;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Text;
using Assignment = ElbeRix.Flow.Engine.Model.Assignment;
using RecordTrinket = ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class AssignmentStepInstance : SingleConnectionStepInstance, ICanBePacked
	{
		public AssignmentStepInstance(AssignmentStep step)
			: base(step)
		{
		}
		public AssignmentStep AssignmentStep
		{
			get
			{
				return (AssignmentStep) Step;
			}
		}
		protected override ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> Output(ITrinketSpace trinkets, IExecutionContext context, TimeMeasurement measurement)
		{
			measurement.LogContextDebug("AssignmentStepInstance -> Next.");
			var results = new List<NamedTrinket>();
			// Every expression is evaluated against the same incoming trinkets, because results
			// are only collected here and not written back. As a result, a later assignment cannot
			// see a value set by an earlier one in the same step.
			foreach (var assignment in AssignmentStep.Assignments) {
				try {
					results.Add(Evaluate(assignment, trinkets));
				} catch (System.Exception ex) {
					return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(new WorkflowDesignFailure($"Assignment failed for expression \"{assignment.Expression}\": {ex.Message}", AssignmentStep));
				}
			}
			return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(results);
		}
		private NamedTrinket Evaluate(Model.Assignment assignment, ITrinketSpace trinkets)
		{
			var trinket = assignment.Expression.ResolveToTrinket(trinkets);
			return new NamedTrinket(assignment.VariableName, trinket);
		}
		/// <summary>
		/// Inside this explicit interface method, the unqualified Pack call resolves to the
		/// protected base Pack that returns the generic step data.
		/// </summary>
		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			return new PackedAssignmentStepInstance().WithParent(Pack(packingContext));
		}
		public AssignmentStepInstance(PackedAssignmentStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
		}
	}
}
