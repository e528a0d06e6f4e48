using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
    /// <summary>
    /// A sub-task list template is a list of items that a user must read and acknowledge in order to proceed to
    /// the next template. Each item can have blurbs of associated data that are created with a <see cref="SubTaskItemBlurbTemplate" />,
    /// which is represented at runtime by <see cref="SubworkflowErrandBlurb" />.
    /// </summary>
    public class SubTaskListItemTemplate : MultiInputInteractionItemTemplate, ICanBePacked
    {
        private readonly Guid executableIdentity;
        private readonly List<SubTaskTemplate> subTaskTemplates;

        /// <summary>
        /// Initializs a new <see cref="SubTaskListItemTemplate" />.
        /// </summary>
        /// <param name="subTaskTemplates">The list of sub-tasks.</param>
        public SubTaskListItemTemplate(IEnumerable<SubTaskTemplate> subTaskTemplates)
        {
            // The sequence is copied into a list, so later changes to the caller's collection do
            // not affect this template.
            this.subTaskTemplates = subTaskTemplates.ToList();
        }

        /// <summary>
        /// Gets the list of items.
        /// </summary>
        public IEnumerable<SubTaskTemplate> SubTaskTemplates
        {
            get { return this.subTaskTemplates; }
        }

        /// <summary>
        /// Gets the value of the variables which this input binds to.
        /// </summary>
        /// <param name="input">The input variables which have already been delcared.</param>
        /// <returns>The value of the variables which this input binds to.</returns>
        public override IEnumerable<WorkflowVariable> GetOutputVariables(WorkflowVariableCollection input)
        {
            // Only output sub-tasks contribute variables; other sub-task kinds are read and
            // acknowledged but produce no output.
            return this.subTaskTemplates.OfType<OutputSubTaskTemplate>().Select(x => x.GetOutputVariable(input));
        }

        internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
        {
            // The sequence is deferred: each sub-task is created only when SubTaskListItem
            // enumerates it, and again on every enumeration.
            var tasks = this.subTaskTemplates.Select(t => t.Create(trinkets, languageCode));
            return new SubTaskListItem(this, habitat, tasks);
        }

        #region ICanBePacked Members

        /// <summary>
        /// Packs this instance using a packing context.
        /// </summary>
        /// <param name="packingContext">The packing context.</param>
        /// <returns>A packed instance.</returns>
        public PackingContainer Pack(PackingContext packingContext)
        {
            var packed = new PackedSubTaskListItemTemplate
            {
                ExecutableIdentity = this.executableIdentity.ToString(),
                SubTaskTemplates = Packer.PackMany(SubTaskTemplates.Cast<ICanBePacked>(), packingContext)
            };
            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Constructs a <see cref="SubTaskListItemTemplate" /> from it's packed data.
        /// </summary>
        /// <param name="packed">The packed data.</param>
        /// <param name="context">The packing context.</param>
        public SubTaskListItemTemplate(PackedSubTaskListItemTemplate packed, PackingContext context) : base(packed.Parent, context)
        {
            this.executableIdentity = ParseAssistant.ParseGuid(packed.ExecutableIdentity);
            // The unpacked sub-tasks are copied into a list so the deferred unpacking runs once
            // here, not on each access.
            this.subTaskTemplates = Unpacker.UnpackMany<SubTaskTemplate>(packed.SubTaskTemplates, context).ToList();
        }

        #endregion
    }
}
