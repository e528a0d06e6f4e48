/*
 * Keeps a checklist of rows, where each row runs its own sub-workflow execution and collects that
 * execution's result. StartCheckItem either reopens a row's existing execution or creates a new
 * one, and records the new execution identity on the row. When a child execution ends,
 * ChildExecutionFinished marks the row completed, stores the result, recomputes post blurbs and
 * pills, and then raises OnFinishedSubworkflow. MergeFrom carries progress over from a predecessor
 * checklist by matching rows on UniqueIdColumn. Output turns completed results into a table, and
 * the packing members convert the row list to and from packed forms.
 */
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class CheckListSubTask : OutputSubTask, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Backing list for Items and Errands. The constructors replace it as a whole, while
        /// SetItems, AddItem and ChildExecutionFinished change it in place, so the read-only Items
        /// view shows those changes.
        /// </summary>
        private List<CheckListSubTaskErrand> items = new List<CheckListSubTaskErrand>();

        public CheckListSubTask(string text, string iconString, IEnumerable<TemplateString> pillTemplates, string newText, 
            Guid workflowVersion, WorkflowVariableCollection workflowOutputVariables, string outputVariableName, IEnumerable<BlurbTemplate> postBlurbTemplates, 
            TemplateString finishedSubTaskTextTemplate, IEnumerable<CheckListSubTaskErrand> startItems, bool allowAdd, string currentRowName,
            VariableMappingCollection startVariableMappings, string uniqueIdColumn, ReloadMergeStrategy reloadMergeStrategy)
            : base(text, iconString, pillTemplates, workflowVersion, workflowOutputVariables, outputVariableName, startVariableMappings, newText, finishedSubTaskTextTemplate, postBlurbTemplates)
        {
            // startItems is copied into a new list, so later changes to the caller's sequence do
            // not reach this checklist; a null startItems throws here.
            items = startItems.ToList();
            AllowAdd = allowAdd;
            CurrentRowName = currentRowName;
            UniqueIdColumn = uniqueIdColumn;
            ReloadMergeStrategy = reloadMergeStrategy;
        }

        public string CurrentRowName { get; }
        public string UniqueIdColumn { get; }
        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public bool AllowAdd { get; }

        /// <summary>
        /// Raised with EventArgs.Empty once a finished child execution has updated its errand,
        /// blurbs and pills.
        /// </summary>
        public EventHandler OnFinishedSubworkflow { get; set; }

        /// <summary>
        /// Changes the contents of the same list instance instead of assigning a new one, so a
        /// reference already taken from Items sees the new rows.
        /// </summary>
        public void SetItems(IEnumerable<CheckListSubTaskErrand> items)
        {
            this.items.Clear();
            this.items.AddRange(items);
        }

        public void AddItem(CheckListSubTaskErrand item)
        {
            items.Add(item);
        }

        /// <summary>
        /// State is copied only when three conditions hold: the predecessor is also a checklist, at
        /// least one current row has UniqueIdColumn, and the strategy is not DiscardChanges. Each
        /// old errand goes to the first current errand with an equal id value, and old errands with
        /// no match are dropped. Example: old rows 7 (completed) and 9, new rows 7 and 8. Row 7
        /// takes the completed state and result and gets its blurbs recomputed; row 8 stays fresh.
        /// </summary>
        public override async Task MergeFrom(SubTask predecessor)
        {
            if (predecessor is CheckListSubTask c && UniqueIdColumnExists() && ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                foreach (var oldErrand in c.items)
                {
                    var item = items.FirstOrDefault(i => IsSame(i, oldErrand, UniqueIdColumn));
                    item?.TakeStateFrom(oldErrand);

                    if (item != null)
                    {
                        await CalculatePostBlurbs(item);
                    }
                }
            }

            // Pills are recomputed whenever any errand is completed, whether that state came from
            // the merge or from the start items.
            if (Errands.Any(x => x is CheckListSubTaskErrand i && i.IsCompleted))
            {
                await UpdatePills();
            }
        }

        /// <summary>
        /// Resolves every post-blurb template for a completed errand against a trinket space that
        /// combines the errand's result with its row values. Errands that are not completed keep
        /// their blurbs unchanged.
        /// </summary>
        private async Task CalculatePostBlurbs(CheckListSubTaskErrand errand)
        {
            if (!errand.IsCompleted)
            {
                return;
            }

            // resultDictionary is null when the errand has no result.
            var resultDictionary = errand.ResultOrNull?.ToDictionary();
            ITrinketSpace trinketSpace = new ChainedTrinketSpace(new TrinketDictionary(resultDictionary), errand.RowTrinket.ToTrinketSpace());
            var postBlurbs = await BlurbTemplates.SelectAsync(async bt =>
            {
                string title = await bt.Title.ResolveToString(trinketSpace);
                string value = await bt.Value.ResolveToString(trinketSpace);
                return new SubworkflowErrandBlurb(title, value);
            });

            errand.SetBlurbs(postBlurbs);
        }

        /// <summary>
        /// Two errands match only when the column name is non-null, both rows contain that column,
        /// and the values are equal by Equals. A column missing on either side gives no match
        /// rather than an error.
        /// </summary>
        private static bool IsSame(CheckListSubTaskErrand left, CheckListSubTaskErrand right, string uniqueIdColumn)
        {
            return uniqueIdColumn != null &&
                left.RowTrinket.ContainsKey(uniqueIdColumn) &&
                right.RowTrinket.ContainsKey(uniqueIdColumn) &&
                left.RowTrinket[uniqueIdColumn].Equals(right.RowTrinket[uniqueIdColumn]);
        }

        /// <summary>
        /// Needs a non-empty column name that appears in at least one current row; without it,
        /// MergeFrom skips the state transfer entirely.
        /// </summary>
        private bool UniqueIdColumnExists()
        {
            return !string.IsNullOrEmpty(UniqueIdColumn) && items.Any(i => i.RowTrinket.ContainsKey(UniqueIdColumn));
        }

        public IReadOnlyList<CheckListSubTaskErrand> Items
        {
            get => items;
        }

        public override IEnumerable<Errand> Errands
        {
            get => Items;
        }

        /// <summary>
        /// Builds a table from the results of completed errands only, with columns named after the
        /// workflow output variables.
        /// </summary>
        public override async Task<Trinket> Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            var rowsEnumerable = new RecordTrinketEnumerableReader(
                items.Where(i => i.IsCompleted).Select(i => i.ResultOrNull),
                WorkflowOutputVariables.Select(v => v.Name));

            return await context.TableFactory.CreateTableTrinket(rowsEnumerable, WorkflowOutputVariables.Select(v => v.Name));
        }

        /// <summary>
        /// An errand that already has an execution identity is resumed by reading that execution.
        /// Otherwise the sub-workflow is fetched, start variables are resolved from
        /// StartVariableMappings with the row added under CurrentRowName, and a new execution is
        /// created. Storing the new identity makes IsStarted true, so a later call resumes instead
        /// of starting a second execution.
        /// </summary>
        public async Task<UserWorkflowExecution> StartCheckItem(IWorkflowSupplier workflowSupplier, ICanCreateExecutionContexts contextCreator, ITrinketSpace trinketSpace, CheckListSubTaskErrand item, bool preventGoBack, bool preventToPause)
        {
            UserWorkflowExecution startedWorkflowExecution;
            if (item.IsStarted)
            {
                startedWorkflowExecution = await UserWorkflowExecution.Read(
                    await contextCreator.CreateExecutionContext(WorkflowVersion, item.ExecutionIdentity.Value, null, workflowSupplier, preventGoBack, preventToPause));
            }
            else
            {
                var subWorkflow = await workflowSupplier.SupplyWorkflowAsync(WorkflowVersion);
                TrinketDictionary startVariables = await StartVariableMappings.ToTrinketDictionaryAsync(trinketSpace);
                startVariables.Add(CurrentRowName, item.RowTrinket);

                // Single() throws unless the sub-workflow has exactly one entry point, and the
                // cast requires that entry point to be a UserEntryPoint.
                var entryPoint = (UserEntryPoint)subWorkflow.EntryPoints.Single();
                startedWorkflowExecution = await UserWorkflowExecution.Create(entryPoint, contextCreator, null, workflowSupplier, default(Guid), startVariables);
                item.ExecutionIdentity = startedWorkflowExecution.Identity;
            }

            return startedWorkflowExecution;
        }

        /// <summary>
        /// An identity belongs here if any started errand holds it; otherwise the base check
        /// decides.
        /// </summary>
        protected override bool IsMyExecutionIdentity(Guid executionIdentity)
        {
            return Items.Where(i => i.IsStarted).Select(i => i.ExecutionIdentity).Contains(executionIdentity)
                || base.IsMyExecutionIdentity(executionIdentity);
        }

        protected override async Task ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            // If no errand owns the finished execution, a new errand with an empty row is
            // appended, so the result still shows in the list. That errand gets no execution
            // identity, so its IsStarted stays false.
            var item = items.FirstOrDefault(i => i.ExecutionIdentity == executionIdentity);
            if (item == null)
            {
                item = new CheckListSubTaskErrand("new item", Enumerable.Empty<SubworkflowErrandBlurb>(), RecordTrinket.Empty, this);
                items.Add(item);
            }

            item.IsCompleted = true;
            item.SetResult(resultOrNull);
            await CalculatePostBlurbs(item);

            // Pills are updated before listeners are notified, so they see the current pills.
            await UpdatePills();
            OnFinishedSubworkflow?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds an in-memory table of completed results, with a null result becoming an empty
        /// row, and exposes it under OutputVariableName so pill templates resolve against the whole
        /// list. Each template yields one pill string.
        /// </summary>
        private async Task UpdatePills()
        {
            var listTable = new TableTrinket(new MemoryTableTrinketDataProvider(items
                .Where(i => i.IsCompleted)
                .Select(i => (i.ResultOrNull ?? RecordTrinket.Empty).ToDictionary())
                .ToList(), WorkflowOutputVariables.Select(v => v.Name)));

            var resultDictionary = new TrinketDictionary
            {
                { OutputVariableName, listTable }
            };

            Pills = await PillTemplates.SelectAsyncValue(pt => pt.ResolveToString(resultDictionary));
        }

        /// <summary>
        /// Packs the errands, AllowAdd and CurrentRowName and chains them to the base packing.
        /// UniqueIdColumn and ReloadMergeStrategy are not in this packed form, so after unpacking
        /// they are null and default.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedCheckListSubTask
            {
                Items = Packer.PackMany(Items.Cast<ICanBePacked>(), packingContext),
                AllowAdd = AllowAdd,
                CurrentRowName = CurrentRowName
            }.WithParent(base.Pack(packingContext));
        }

        public CheckListSubTask(PackedCheckListSubTask packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Errands are unpacked with this instance as their OutputSubTask parent, so each
            // restored errand refers back to this checklist.
            items = Unpacker.UnpackMany<CheckListSubTaskErrand, OutputSubTask>(packed.Items,
                packingContext, this).ToList();
            AllowAdd = packed.AllowAdd;
            CurrentRowName = packed.CurrentRowName;
        }

        internal CheckListSubTask(CheckListSubTaskContainer container, PackingContext context) : base(container.Parent, context)
        {
            // Errands are built while this instance is in scope as the OutputSubTask for the
            // packing context; the remaining properties are set after the scope ends.
            context.WithScope<OutputSubTask>(this, () =>
            {
                items = container.ItemContainers.Select(c => new CheckListSubTaskErrand(c, context)).ToList();
            });

            AllowAdd = container.AllowAdd;
            CurrentRowName = container.CurrentRowName;
            ReloadMergeStrategy = container.ReloadMergeStrategy;
            UniqueIdColumn = container.UniqueIdColumn;
        }
    }
}
