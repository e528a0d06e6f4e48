using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    /// <summary>
    /// A list of SubTask objects.
    /// </summary>
    public class SubTaskListItem : MultiInputInteractionItem, ICanBePacked
    {
        private readonly List<SubTask> subTasks;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubTaskListItem"/> class.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="habitat">The habitat.</param>
        /// <param name="subTasks">The subtasks.</param>
        public SubTaskListItem(SubTaskListItemTemplate template, IInteractionItemHabitat habitat, IEnumerable<SubTask> subTasks)
            : base(template, habitat)
        {
            // Copies the sequence once, so later changes to the caller's collection do not reach
            // this item and a lazy sequence is not re-run.
            this.subTasks = subTasks.ToList();
        }

        /// <summary>
        /// Gets the subtasks.
        /// </summary>
        /// <value>The subtasks.</value>
        public IEnumerable<SubTask> SubTasks
        {
            get
            {
                return this.subTasks;
            }
        }

        /// <summary>
        /// Create the item's value.
        /// </summary>
        /// <param name="trinkets">The trinkets.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected override IEnumerable<NamedTrinket> ToTrinkets(ITrinketSpace trinkets, Context.IExecutionContext context)
        {
            // Yields one named value per output or verb subtask, in list order; any other subtask
            // type adds nothing, so an empty list yields no values.
            foreach (var subTask in this.subTasks)
            {
                // OutputSubTask is tested before VerbSubTask, so a subtask that is both produces
                // only the output form.
                if (subTask is OutputSubTask)
                {
                    var outputSubTask = subTask as OutputSubTask;
                    yield return new NamedTrinket(outputSubTask.OutputVariableName, outputSubTask.Output(trinkets, context));
                }
                else if (subTask is VerbSubTask)
                {
                    var verbSubTask = subTask as VerbSubTask;
                    yield return new NamedTrinket(verbSubTask.OutputVariableName, verbSubTask.Output(trinkets, context));
                }
            }
        }

        /// <summary>
        /// Check if any errand in any CheckListSubtask has been started, or any item creation subtask has errands.
        /// </summary>
        /// <value>True if started.</value>
        public bool HasStartedSubTasks
        {
            get
            {
                // True when any checklist errand has started or any item creation subtask holds at
                // least one errand; false for an empty list.
                return this.HasStartedCheckListItems() || this.HasCompletedItemCreationItems();
            }
        }

        private bool HasStartedCheckListItems()
        {
            // Errands of other types inside a checklist subtask are ignored here.
            return this.subTasks.OfType<CheckListSubTask>()
                .Any(
                    checklistSubTask =>
                    checklistSubTask.Errands.OfType<CheckListSubTaskErrand>()
                    .Any(errand => errand.IsStarted));
        }

        private bool HasCompletedItemCreationItems()
        {
            // Counts any errand at all as completed, not just finished ones.
            return this.subTasks.OfType<ItemCreationSubTask>().Any(itemCreationSubTask => itemCreationSubTask.Errands.Any());
        }

        /// <summary>
        /// Packs this object for serialization.
        /// </summary>
        /// <returns></returns>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            // Every subtask is cast to ICanBePacked, so a subtask type that does not implement it
            // makes packing throw.
            var packed = new PackedSubTaskListItem
            {
                SubTasks = Packer.PackMany(this.SubTasks.Cast<ICanBePacked>(), packingContext)
            };

            return packed.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Unpacks this object for deserialization.
        /// </summary>
        /// <param name="packed">The packed object.</param>
        /// <param name="packingContext">The packing context.</param>
        public SubTaskListItem(PackedSubTaskListItem packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Order is kept from the packed list, which keeps the order of yielded values after a
            // resume.
            this.subTasks = Unpacker.UnpackMany<SubTask>(packed.SubTasks, packingContext).ToList();
        }
    }
}
