/*
 * Holds an ordered list of subtasks as one multi-input interaction item. On reload it merges each
 * subtask with the predecessor's subtask at the same position. When output is collected, it yields
 * one named trinket for each output or verb subtask. It also reports whether any checklist or
 * item-creation work has begun. The list is packed through each subtask's own packing and restored
 * either from packed data or from a converter container.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class SubTaskListItem : MultiInputInteractionItem, ICanBePacked, ITypeConvertable
    {
        readonly List<SubTask> subTasks;

        public SubTaskListItem(SubTaskListItemTemplate template, bool hidden, IInteractionItemHabitat habitat, IEnumerable<SubTask> subTasks) : base(template, hidden, habitat)
        {
            // ToList takes a private copy, so later changes to the caller's sequence do not affect
            // this item.
            this.subTasks = subTasks.ToList();
        }

        public IReadOnlyList<SubTask> SubTasks => subTasks;

        public override async Task MergeFrom(InteractionItem predecessor)
        {
            // The merge happens only when both lists have the same length. For example, 3 old and
            // 3 new tasks form 3 pairs by index, while 3 new against 2 old merges nothing. Pairing
            // goes by position only, so a reordered list pairs unrelated tasks.
            if (predecessor is SubTaskListItem subTaskListItem && subTaskListItem.subTasks.Count == subTasks.Count)
            {
                var pairs = subTasks.Zip(subTaskListItem.subTasks, (newTask, oldTask) => (newTask, oldTask));
                foreach (var (newTask, oldTask) in pairs)
                {
                    // The merges are awaited one after another, in list order.
                    await newTask.MergeFrom(oldTask);
                }
            }
        }

        /// <summary>
        /// A subtask that is neither an OutputSubTask nor a VerbSubTask contributes no trinket.
        /// Each matching subtask produces exactly one trinket under its own output variable name.
        /// </summary>
        protected override async IAsyncEnumerable<NamedTrinket> ToTrinkets(ITrinketSpace trinkets, IExecutionContext context)
        {
            foreach (var subTask in subTasks)
            {
                if (subTask is OutputSubTask fixedSubTask)
                {
                    var resultVariableName = fixedSubTask.OutputVariableName;

                    var result = await fixedSubTask.Output(trinkets, context);

                    yield return new NamedTrinket(resultVariableName, result);
                }
                else if (subTask is VerbSubTask verbSubTask)
                {
                    var resultVariableName = verbSubTask.OutputVariableName;

                    var tableTrinket = await verbSubTask.Output(trinkets, context);

                    yield return new NamedTrinket(resultVariableName, tableTrinket);
                }
            }
        }

        /// <summary>
        /// Used to determine inputs are still considered "valid input" - Input value changes are made if only the context has not started any subtasks.
        /// It is not perfect even if no already subtasks have started, but for v5 this is proof enough (as v5 already reloaded items in some cases)
        /// </summary>
        public bool HasStartedSubTasks => HasStartedCheckListItems() || HasCompletedItemCreationItems();
        /// <summary>
        /// This is true when any checklist subtask has at least one errand of the
        /// CheckListSubTaskErrand type whose IsStarted is set; errands of any other type are not
        /// looked at.
        /// </summary>
        private bool HasStartedCheckListItems()
        {
            return subTasks
                .OfType<CheckListSubTask>()
                .Any(checklistSubTask => checklistSubTask.Errands
                    .OfType<CheckListSubTaskErrand>()
                    .Any(errand => errand.IsStarted)
                );
        }
        /// <summary>
        /// Only the presence of an errand counts here, not its state: a single errand on any
        /// item-creation subtask makes this true.
        /// </summary>
        private bool HasCompletedItemCreationItems()
        {
            return subTasks
                .OfType<ItemCreationSubTask>()
                .Any(itemCreationSubTask => itemCreationSubTask.Errands.Any());
        }


        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedSubTaskListItem()
            {
                SubTasks = SubTasks.Cast<ICanBePacked>().PackMany(packingContext),
            }.WithParent(base.Pack(packingContext));
        }

        public SubTaskListItem(PackedSubTaskListItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            // Unpacking is done as SubTask, so each element comes back as whatever concrete
            // subtask type it was packed from.
            subTasks = packed.SubTasks.UnpackMany<SubTask>(packingContext).ToList();
        }

        internal SubTaskListItem(SubTaskListItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            subTasks = container.SubTasks.ToList();
        }
    }
}
