/*
 * Represents one run of a user-facing workflow step: it holds the step's interaction items and
 * exits and tracks the selected exit. On Next it gathers output trinkets from the input items,
 * optionally builds a souvenir from them, and moves along the step connection at the selected
 * exit's index. MergeFrom carries state over from an earlier instance by matching item template
 * identity. The packing constructor and Pack round-trip the items, exits, selected exit index and
 * souvenir, and renumber exits whose indices were never set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class UserStepInstance : WorkflowStepInstance, ICanBePacked, ITypeConvertable
    {
        private readonly List<InteractionItem> interactionItems;
        private readonly List<UserStepExit> exits;
        private UserStepSouvenir souvenirOrNull;
        private UserStepExit selectedExit;

        public IMaybe<int> AutoMoveForwardInMs { get; } = Actually.No<int>();

        internal UserStepInstance(UserStep step, IEnumerable<InteractionItem> interactionItems, IEnumerable<UserStepExit> exits, IMaybe<int> autoMoveForwardInMs) : base(step)
        {
            this.interactionItems = interactionItems.ToList();
            this.exits = exits.ToList();
            // Picks the first exit flagged as default, else the first exit, else null when there
            // are no exits.
            selectedExit = Exits.FirstOrDefault(e => e.IsDefault) ?? Exits.FirstOrDefault();

            // This runs after selectedExit is set because IsOutputAcceptable reads it; the
            // auto-advance delay is kept only if the output is already acceptable at construction.
            AutoMoveForwardInMs = IsOutputAcceptable ? autoMoveForwardInMs : new None<int>();
        }

        public async Task MergeFrom(UserStepInstance predecessor)
        {
            // Pairs each current item with the predecessor item that has the same template
            // identity, skips items with no match, and awaits each merge in turn.
            foreach (var pair in from item in InteractionItems
                select new  { Old = FindPredecessor(item, predecessor), New = item } into pair
                where pair.Old != null
                select pair)
            {
                await pair.New.MergeFrom(pair.Old);
            }   
        }

        private static InteractionItem FindPredecessor(InteractionItem item, UserStepInstance predecessor)
        {
            // If several predecessor items share an identity, the first one wins.
            return predecessor.InteractionItems.FirstOrDefault(i => i.Template.Identity == item.Template.Identity);
        }

        public void ResetSouvenir()
        {
            if (HasSouvenir)
            {
                souvenirOrNull = null;
            }
        }

        public bool HasStartedSubworkflows =>
            InteractionItems.Any(i => i is SubTaskListItem) &&
            InteractionItems.OfType<SubTaskListItem>().Any(i => i.HasStartedSubTasks);

        /// <summary>
        /// Searches the subtasks of every subtask list item and yields none if no subtask has
        /// started the given execution.
        /// </summary>
        public IMaybe<SubTask> SubtaskForExecution(System.Guid executionIdentity) =>
            InteractionItems
                .OfType<SubTaskListItem>()
                .SelectMany(list => list.SubTasks)
                .FirstOrNone(task => task.HasStartedExecution(executionIdentity));

        public bool HasSouvenir => souvenirOrNull != null;

        public UserStepSouvenir Souvenir => souvenirOrNull;

        internal override async Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood neighborhood, IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement)
        {
            measurement.LogContextDebug($"UserStepInstance -> Next. Selected exit index = {SelectedExitIndex}");
            // Outputs are keyed by trinket name, so two outputs with the same name make
            // ToDictionaryAsync throw.
            var newTrinkets = await Output(trinkets, context).ToDictionaryAsync(x => x.Name, x => x.Trinket);
            // The souvenir is built over a space that combines the new outputs with the incoming
            // trinkets, so it can read both.
            if(UserStep.SouvenirTemplateOrNull != null)
                souvenirOrNull = await UserStep.SouvenirTemplateOrNull.CreateSouvenir
                (
                    new ChainedTrinketSpace(new ReadOnlyDictionaryTrinketSpace(newTrinkets), trinkets), context.LanguageCode
                );

            // The exit index is used as a position in UserStep.Connections; with no selection (-1)
            // a null transition still carries the new trinkets.
            return SelectedExitIndex >= 0
                ? new WorkflowTransition(UserStep.Connections[SelectedExitIndex].Target, newTrinkets)
                : (WorkflowTransitionOrFailure) WorkflowTransition.NullTransition(newTrinkets);
        }

        private async IAsyncEnumerable<NamedTrinket> Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            var outputFromInputs = interactionItems.OfType<InputInteractionItem>().ToAsyncEnumerable()
                .SelectAwait(i => i.Output(trinkets, context));
            var outputFromMultiInputs = interactionItems.OfType<MultiInputInteractionItem>().ToAsyncEnumerable()
                .SelectMany(i => i.Outputs(trinkets, context));

            // Union drops duplicate trinkets from the single-input and multi-input sources.
            await foreach(var trinket in outputFromInputs.Union(outputFromMultiInputs))
                yield return trinket;
        }

        public UserStep UserStep => (UserStep)Step;

        public bool IsOutputAcceptable
        {
            get
            {
                // A step with connections needs a selected exit; an always-enabled exit accepts
                // regardless of input state; otherwise every single-input item must accept its
                // output.
                if (UserStep.HasConnections && SelectedExitOrNull == null)
                    return false;
                if (SelectedExitOrNull is {IsAlwaysEnabled: true})
                    return true;
                return InteractionItems.OfType<InputInteractionItem>().All(i => i.IsOutputAcceptable);
            }
        }

        public IReadOnlyList<UserStepExit> Exits => exits;

        public override bool IsReversible => !UserStep.PreventGoingBack;

        public UserStepExit SelectedExitOrNull
        {
            get => selectedExit;
            set
            {
                // Null is allowed and clears the selection; any other exit must belong to this
                // instance's list.
                if(value != null && !exits.Contains(value))
                    throw new System.ArgumentException("The exit provided is not a part of the Exits collection for this user step.");
                selectedExit = value;
            }
        }

        /// <summary>
        /// -1 stands for "no exit selected" in Next, Pack and the constructors.
        /// </summary>
        private int SelectedExitIndex => SelectedExitOrNull?.Index ?? -1;

        public IReadOnlyList<InteractionItem> InteractionItems => interactionItems;

        public IEnumerable<IEnumerable<InteractionItem>> GetInteractionItems(LayoutDimension dimension)
        {
            switch (dimension)
            {
                case LayoutDimension.OneColumn:
                    // One-column layout puts each item on its own row.
                    return InteractionItems.Select(i => i.Yield());
                case LayoutDimension.TwoColumns:
                    return GetInteractionItemRows(2);
                case LayoutDimension.FourColumn:
                    return GetInteractionItemRows(4);
                default:
                    throw new System.NotImplementedException();
            }
        }

        private IEnumerable<IEnumerable<InteractionItem>> GetInteractionItemRows(int colCount)
        {
            // Items are grouped by their LayoutRow, and groups come out in the order each row
            // first appears.
            var groups = InteractionItems.GroupBy(i => i.LayoutRow);

            foreach (var group in groups)
            {
                var items = group.ToArray();
                if (items.Length <= colCount)
                {
                    yield return items;
                    continue;
                }
                // A row wider than the column count is split into chunks; for example, five items
                // with two columns give rows of 2, 2 and 1.
                for (var i = 0; i < items.Length; i += colCount)
                    yield return items.Skip(i).Take(colCount);
            }
        }

        /// <summary>
        /// Hides the base Pack and nests the base result as the parent; the exit index is stored as
        /// a string, "-1" when nothing is selected.
        /// </summary>
        public new PackingContainer Pack(PackingContext packingContext) =>
            new PackedUserStepInstance
                {
                    InteractionItems = Packer.PackMany(InteractionItems.Cast<ICanBePacked>(), packingContext),
                    Exits = Packer.PackMany(Exits.Cast<ICanBePacked>(), packingContext),
                    ExitIndex = SelectedExitIndex.ToString(),
                    Souvenir = HasSouvenir ? Packer.Pack(Souvenir, packingContext) : null
                }
                .WithParent(base.Pack(packingContext));

        public UserStepInstance(PackedUserStepInstance packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            // Items are unpacked into a habitat built from the context's treasurer and the step
            // that the base constructor restored.
            var habitat = new InteractionItemHabitat(new FilingAssistant(packingContext.Peek<ITreasurer>()), UserStep);

            interactionItems = Unpacker.UnpackMany<InteractionItem, IInteractionItemHabitat>(packed.InteractionItems, packingContext, habitat).ToList();

            this.exits = Unpacker.UnpackMany<UserStepExit>(packed.Exits, packingContext).ToList();

            // When no stored exit carries an index (and also for an empty list), exits are
            // numbered 0, 1, 2… in stored order, so the indices line up with connection positions.
            if (this.exits.All(e => e.Index == -1))
            {
                var i = 0;

                foreach (var exit in this.exits)
                    exit.Index = i++;

            }

            if(packed.Souvenir != null)
                this.souvenirOrNull = Unpacker.Unpack<UserStepSouvenir>(packed.Souvenir, packingContext);

            // A negative index leaves selectedExit null, and so does an index that matches no
            // exit.
            var index = int.Parse((string)packed.ExitIndex);
            if (index >= 0)
                selectedExit = this.exits.FirstOrDefault(e => e.Index == index);
        }
        
        public UserStepInstance(WorkflowStepInstanceContainer workflowStepInstanceContainer, UserStep userStep, IEnumerable<InteractionItem> interactionItems, List<UserStepExit> exits, UserStepSouvenir souvenir, int exitIndex, PackingContext context) : base(workflowStepInstanceContainer, context, userStep)
        {
            this.interactionItems = interactionItems.ToList();
            // The given list is stored as is, not copied, so later changes to it show up in Exits.
            this.exits = exits;
            this.souvenirOrNull = souvenir;
            // Going through the SelectedExitOrNull setter checks that the found exit belongs to
            // this list.
            if (exitIndex >= 0)
                SelectedExitOrNull = this.exits.FirstOrDefault(e => e.Index == exitIndex);
        }
    }
}
