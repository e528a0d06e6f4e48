/*
 * Records a checkpoint for a checkpoint step when an offline-capable context runs a lane that
 * cannot run offline. It then produces no outputs, so the step moves on along its single
 * connection. Title and Text are set when the instance is created and survive packing.
 */
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class CheckpointStepInstance : SingleConnectionStepInstance, ICanBePacked
	{
		internal CheckpointStepInstance(CheckpointStep step, string title, string text)
			: base(step)
		{
			Title = title;
			Text = text;
		}
		public string Title
		{
			get;
			private set;
		}
		public string Text
		{
			get;
			private set;
		}
		protected override ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> Output(ITrinketSpace trinkets, IExecutionContext context, TimeMeasurement measurement)
		{
			// Both conditions are needed. For example, an offline-capable context on a lane that
			// can run offline reports nothing, and a context that is not offline capable never
			// reports.
			if (!Step.Lane.CanRunOffline && context.IsOfflineCapable) {
				context.CheckpointTracker.ReportCheckpoint(Step.Workflow.Identity, Title, Text);
			}
			// The base Output gives an empty result, so this step adds no variables.
			return base.Output(trinkets, context, measurement);
		}
		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			return new PackedCheckpointStepInstance {
				Title = Title,
				Text = Text,
			}.WithParent(Pack(packingContext));
		}
		/// <summary>
		/// Title and Text are restored from the packed form, so a resumed run shows the same
		/// checkpoint text as the original one.
		/// </summary>
		public CheckpointStepInstance(PackedCheckpointStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
			Title = (string) packed.Title;
			Text = (string) packed.Text;
		}
	}
}
