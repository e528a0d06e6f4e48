/*
 * Models a workflow step that shows a localized title and text and then follows its single
 * outgoing connection. Unlike the assertion and assignment steps, it resolves its texts when an
 * instance is created. It uses the trinket space and the context's language code and passes the
 * resulting strings to CheckpointStepInstance. Packing and unpacking go through the packing
 * context's own Pack and Unpack methods, with the connection data stored as parent.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class CheckpointStep : SingleConnectionStep, ICanBePacked
    {
        private LocalizedTemplateString title;
        private LocalizedTemplateString text;

        public CheckpointStep(Workflow workflow, LocalizedTemplateString title, LocalizedTemplateString text)
            : base(workflow)
        {
            this.Title = title;
            this.Text = text;
        }

        public LocalizedTemplateString Title
        {
            get => title;
            private set => title = value;
        }

        public LocalizedTemplateString Text
        {
            get { return text; }
            private set { text = value; }
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        /// <summary>
        /// Title and text are resolved here, once per instance, in the execution context's
        /// language. The instance gets plain strings alongside the step.
        /// </summary>
        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return new CheckpointStepInstance(this,
                                              Title.ResolveToString(trinkets, runtimeContext.LanguageCode),
                                              Text.ResolveToString(trinkets, runtimeContext.LanguageCode));
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedCheckpointStep
            {
                Title = packingContext.Pack(Title),
                Text = packingContext.Pack(Text)
            };

            // The shared connection data comes from the base class and is attached as parent, so
            // the unpacking constructor can restore it first.
            return packed.WithParent(PackSingleConnectionStep(packingContext));
        }

        /// <summary>
        /// The base constructor restores the connection data from packed.Parent before both texts
        /// are unpacked.
        /// </summary>
        public CheckpointStep(PackedCheckpointStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            Title = packingContext.Unpack<LocalizedTemplateString>(packed.Title);
            Text = packingContext.Unpack<LocalizedTemplateString>(packed.Text);
        }
    }
}
