/*
 * Closes a scope opened by a push step. On creation it reads the step's return variables from the
 * current trinkets and holds them as one record. When advanced, it finds the matching push
 * instance in the trail. It adds that record to the trinkets the push saved and sends the result
 * to the pop's connection target. Packing stores only the record and the base state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Monads;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;

namespace ElbeRix.Flow.Engine.Runtime.Step {
	public class PopStepInstance : WorkflowStepInstance, ICanBePacked {

		public PopStepInstance(PopStep step, ITrinketSpace trinkets)
			: base(step) {
			var ResultNames = PopStep.ReturnVariableNames;
			// Select is deferred, so the trinket reads run when the sequence is enumerated, not on
			// this line.
			var Records = PopStep.ReturnVariableNames.Select(n => trinkets.Read(n));
			ResultRecord = new RecordTrinket(ResultNames, Records);
		}
		public PopStep PopStep {
			get { return (PopStep)Step; }
		}
		public RecordTrinket ResultRecord { get; set; }
		public string ResultName {
			get { return PopStep.OutputRecordName; }
		}
		/// <summary>
		/// Walks the trail newest-first, skipping its last entry, and counts nested scopes. Each
		/// pop raises the count; a push lowers it, or is the match when the count is zero. With
		/// trail [PushA, PushB, PopB, thisPop], the scan sees PopB (count 1), then PushB (count 0),
		/// then returns PushA.
		/// </summary>
		private PushStepInstance FindCorrespondingPushStep(IEnumerable<WorkflowStepInstance> trail) {
			int scopeCount = 0;
			foreach (WorkflowStepInstance currentStep in trail.Reverse().Skip(1)) {
				if (currentStep.IsPop()) {
					scopeCount++;
				} else if (currentStep.IsPush()) {
					if (scopeCount == 0) return currentStep.AsPush();
					scopeCount--;
				}
			}
			// Reached only when no unmatched push precedes this step in the trail.
			throw new ProgrammerSanityException("Couldn't find the sibling of a pop step.");
		}
		internal override WorkflowTransitionOrFailure Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, TimeMeasurement measurement) {
			var push = FindCorrespondingPushStep(trail);

			// A push whose snapshot is null (for example, already cleared) gives an empty
			// dictionary, so only the result record is returned.
			var poppedTrinkets = push.SavedTrinkets.IfNull(() => new TrinketDictionary())
				.With(ResultName, ResultRecord);

			// With no connection, the transition is null and the push keeps its snapshot.
			if(PopStep.HasConnections)
			{
				var returnValue = poppedTrinkets.ToReadOnlyDictionary();
				// The read-only dictionary is built before the push's snapshot is cleared.
				push.ClearSavedTrinkets();
				return new WorkflowTransitionOrFailure(new WorkflowTransition(PopStep.Connection.Target, returnValue));
			}
			else
				return WorkflowTransition.NullTransition();
		}
		#region Serialization support
		#pragma warning disable 618
		public PopStepInstance(PackedPopStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext) {
			ResultRecord = packingContext.Unpack<RecordTrinket>(packed.ResultRecord);
		}

		PackingContainer ICanBePacked.Pack(PackingContext packingContext) {
			return new PackedPopStepInstance {
				ResultRecord = packingContext.Pack(ResultRecord)
			}.WithParent(Pack(packingContext));
		}
		#pragma warning restore
		#endregion
	}
}
