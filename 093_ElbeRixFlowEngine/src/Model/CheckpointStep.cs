/*
 * Defines a workflow step with a localized title and text. Both are resolved to strings in the
 * run's language when the instance is created, so the instance holds fixed text rather than
 * templates. The step reports the variables that both templates read. It converts to and from a
 * packed form through the packing context's own Pack and Unpack helpers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
    public class CheckpointStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        #region Construction

        public CheckpointStep(
            Workflow workflow, 
            LocalizedTemplateString title, 
            LocalizedTemplateString text,
            IEnumerable<DataNode> dataSources
        ) : base(workflow, dataSources)
        {
            Title = title;
            Text = text;
        }
        
        #endregion
        
        #region Identity

        public LocalizedTemplateString Title { get; private set; }
        
        public LocalizedTemplateString Text { get; private set; }
        
        #endregion

        #region Operations

        /// <summary>
        /// Title variables come first and text variables follow; a name used in both is yielded
        /// twice.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var name in Title.GetNamesOfUsedVariables())
            {
                yield return name;
            }
            foreach (var name in Text.GetNamesOfUsedVariables())
            {
                yield return name;
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// The title is resolved first and then the text, each against the current trinkets and
        /// runtimeContext.LanguageCode. The resolved strings, not the templates, go into the
        /// instance.
        /// </summary>
        protected override async Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets,
            IExecutionContext runtimeContext)
        {
            var title = await Title.ResolveToString(trinkets, runtimeContext.LanguageCode);
            var text = await Text.ResolveToString(trinkets, runtimeContext.LanguageCode);
            return new CheckpointStepInstance(this, title, text);
        }

        #endregion
        
        #region Packing
        
        /// <summary>
        /// Both templates are packed unresolved, and the single-connection step data becomes the
        /// parent.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) => new PackedCheckpointStep
        {
            Title = packingContext.Pack(Title),
            Text = packingContext.Pack(Text)
        }.WithParent(PackSingleConnectionStep(packingContext));
        
        public CheckpointStep(PackedCheckpointStep packed, PackingContext packingContext) :
            base(packed.Parent, packingContext)
        {
            Title = packingContext.Unpack<LocalizedTemplateString>(packed.Title);
            Text = packingContext.Unpack<LocalizedTemplateString>(packed.Text);
        }
        
        #endregion

        /// <summary>
        /// Takes the title and text as the container has already converted them, with no further
        /// unpacking.
        /// </summary>
        public CheckpointStep(CheckpointStepContainer container, PackingContext context) :
            base(container.Parent, context)
        {
            Title = container.Title;
            Text = container.Text;
        }
    }
}
