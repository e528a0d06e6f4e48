/*
 * Represents a running checkpoint step that carries a title and a text. When it produces output in
 * an offline-capable context on a lane that cannot itself run offline, it first reports that title
 * and text to the context's checkpoint tracker under the workflow identity. The trinkets it
 * outputs still come unchanged from the single-connection base. Title and text are fixed at
 * construction and are packed in a PackedCheckpointStepInstance wrapped around the base packing.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Serialization;
    using Framework.Util;
    using Model;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.Step.Packed;
    using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;

    public class CheckpointStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public CheckpointStepInstance(CheckpointStep step, string title, string text)
            : base(step)
        {
            Title = title;
            Text = text;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }

        protected override async Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            // Both conditions must hold; for every other combination of lane and context, nothing
            // is reported and only the base output runs.
            if (!Step.Lane.CanRunOffline && context.IsOfflineCapable)
            {
                // Let the checkpoint tracker know.
                await context.CheckpointTracker.ReportCheckpoint(this.Step.Workflow.Identity, this.Title, this.Text);
            }

            // The report is awaited first, so an exception from the tracker propagates and no
            // output is produced.
            return await base.Output(trinkets, context, creationType, measurement);
        }

        #region Serialization
        internal CheckpointStepInstance(
            WorkflowStepInstanceContainer container,
            string title,
            string text,
            PackingContext packingContext,
            WorkflowStep workflowStep)
            : base(container, packingContext, workflowStep)
        {
            Title = title;
            Text = text;
        }

        /// <summary>
        /// Because this is an explicit interface implementation, the unqualified Pack call below
        /// binds to the inherited Pack, and its result becomes the parent of the checkpoint
        /// container.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new PackedCheckpointStepInstance
            {
                Title = this.Title,
                Text = this.Text
            }.WithParent(Pack(packingContext));
        }

        public CheckpointStepInstance(PackedCheckpointStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Title = packed.Title;
            Text = packed.Text;
        }
        #endregion
    }
}
