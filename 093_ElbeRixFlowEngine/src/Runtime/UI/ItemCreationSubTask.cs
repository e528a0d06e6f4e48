/*
 * Collects one errand per finished child workflow execution and exposes them both as a table
 * output and as summary pills. When a child finishes, the blurbs and the finished-item text are
 * resolved against its result, and the errand is appended. The pills are then recomputed from all
 * results so far, and only after that does OnFinishedSubworkflow fire. Removing an errand or
 * merging a predecessor's errands also recomputes the pills. In both tables, the columns are the
 * workflow output variable names.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ItemCreationSubTask : OutputSubTask, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// The order of this list is the row order of the output table and of the table the pills
        /// see.
        /// </summary>
        private List<CreatedSubTaskErrand> items = new List<CreatedSubTaskErrand>();

        public IReadOnlyList<CreatedSubTaskErrand> Items => items;

        public override IEnumerable<Errand> Errands => Items.Cast<Errand>();

        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public override async Task MergeFrom(SubTask predecessor)
        {
            // Predecessor errands are appended after any already present. With DiscardChanges they
            // are dropped.
            if (predecessor is ItemCreationSubTask oldTask && ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
                items.AddRange(oldTask.items);

            // Pills are recomputed only when there is something to summarize, so an empty task
            // leaves Pills as they are.
            if (Items.Any())
                await UpdatePills();
        }

        public void AddItem(CreatedSubTaskErrand item)
        {
            items.Add(item);
        }

        public override async Task<Trinket> Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            // Each errand's result, which may be null, is fed to the reader in list order together
            // with the output variable names.
            var source =
                new RecordTrinketEnumerableReader(
                    items.Select(i => i.ResultOrNull),
                    WorkflowOutputVariables.Select(v => v.Name));

            return await context.TableFactory.CreateTableTrinket(
                source,
                WorkflowOutputVariables.Select(v => v.Name));
        }

        protected override async Task ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            // A missing result becomes an empty dictionary, so the templates below are resolved
            // against an empty trinket space instead of null.
            var dictionary = resultOrNull != null ? resultOrNull.ToDictionary() : new Dictionary<string, Trinket>();
            var subworkflowTrinketSpace = new TrinketDictionary(dictionary);

            var blurbs = await BlurbTemplates.SelectAsync(async bt =>
            {
                var title = await bt.Title.ResolveToString(subworkflowTrinketSpace);
                var value = await bt.Value.ResolveToString(subworkflowTrinketSpace);
                return new SubworkflowErrandBlurb(title, value);
            });

            var text = await FinishedSubTaskTextTemplate.ResolveToString(subworkflowTrinketSpace);
            items.Add(new CreatedSubTaskErrand(
                text,
                resultOrNull,
                blurbs,
                reversible,
                executionIdentity,
                this));

            // Pills are refreshed before the event fires, so handlers see the new item and the
            // current pills.
            await UpdatePills();

            OnFinishedSubworkflow?.Invoke(this, EventArgs.Empty);
        }

        private async Task UpdatePills()
        {
            // An errand without a result contributes an empty row, so the row count equals the
            // errand count. For example, three errands with one lacking a result give a three-row
            // table with one empty row.
            var resultSource = new MemoryTableTrinketDataProvider(items
                .Select(i => i.HasResult ? i.ResultOrNull.ToDictionary() : new Dictionary<string, Trinket>())
                .ToList(), WorkflowOutputVariables.Select(v => v.Name));

            var outputSoFar = new TableTrinket(resultSource);

            // Pill templates can reach the partial output table only under the output variable
            // name.
            var namedOutput = new TrinketDictionary {{OutputVariableName, outputSoFar}};
            Pills = await PillTemplates.SelectAsyncValue(pt => pt.ResolveToString(namedOutput));
        }

        /// <summary>
        /// List.Remove drops the first matching errand and does nothing if the errand is absent;
        /// pills are recomputed either way.
        /// </summary>
        public async Task RemoveSubtask(CreatedSubTaskErrand model)
        {
            items.Remove(model);
            await UpdatePills();
        }

        /// <summary>
        /// Raised with EventArgs.Empty after each finished child, once the new errand is added and
        /// the pills are updated.
        /// </summary>
        public EventHandler OnFinishedSubworkflow;

        public ItemCreationSubTask(
            string text,
            string iconString,
            IEnumerable<TemplateString> pillTemplates,
            string newText,
            Guid workflowVersion,
            WorkflowVariableCollection workflowOutputVariables,
            string outputVariableName,
            IEnumerable<BlurbTemplate> blurbTemplates,
            TemplateString finishedSubTaskTextTemplate,
            VariableMappingCollection startVariableMappings,
            ReloadMergeStrategy reloadMergeStrategy)
            : base(
                text,
                iconString,
                pillTemplates,
                workflowVersion,
                workflowOutputVariables,
                outputVariableName,
                startVariableMappings,
                newText,
                finishedSubTaskTextTemplate,
                blurbTemplates)
        {
            ReloadMergeStrategy = reloadMergeStrategy;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedItemCreationSubTask
            {
                Items = Packer.PackMany(Items.Cast<ICanBePacked>(), packingContext)
            }.WithParent(base.Pack(packingContext));
        }

        public ItemCreationSubTask(PackedItemCreationSubTask packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Errands are unpacked with this task passed as their owning OutputSubTask.
            items = Unpacker.UnpackMany<CreatedSubTaskErrand, OutputSubTask>(packed.Items, packingContext, this).ToList();
        }

        internal ItemCreationSubTask(ItemCreationSubTaskContainer container, PackingContext context)
            : base(container.Parent, context)
        {
            ReloadMergeStrategy = container.ReloadMergeStrategy;
            // This task is placed in scope as the OutputSubTask on the context while each errand
            // is built from its container.
            context.WithScope<OutputSubTask>(this, () =>
            {
                items = container.ItemContainers.Select(c => new CreatedSubTaskErrand(c, context)).ToList();
            });
        }
    }
}
