/*
 * Collects one errand for each finished child workflow run and presents those runs' results to the
 * rest of the flow. When a child run finishes, its result record (or an empty one if it has none)
 * is used to resolve the status text and blurb templates, and the resulting errand is appended.
 * The pill texts are then rebuilt from a table of every errand's result, and OnFinishedSubworkflow
 * is raised. Output turns the same results into a table trinket whose columns are the workflow
 * output variable names. Pack and the packed-form constructor save and restore the errand list
 * alongside the base subtask state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ItemCreationSubTask : OutputSubTask, ICanBePacked
    {
        private readonly List<CreatedSubTaskErrand> items = new List<CreatedSubTaskErrand>();

        /// <summary>
        /// Raised with EventArgs.Empty at the end of ChildExecutionFinished, and not when items are
        /// added through AddItem or removed.
        /// </summary>
        public EventHandler OnFinishedSubworkflow;

        public ItemCreationSubTask(string text, string iconString, IEnumerable<TemplateString> pillTemplates, string newText, Guid workflowVersion, WorkflowVariableCollection workflowOutputVariables, string outputVariableName, IEnumerable<BlurbTemplate> blurbTemplates, TemplateString finishedSubTaskTextTemplate, VariableMappingCollection startVariableMappings) 
            : base(text, iconString, pillTemplates, workflowVersion, workflowOutputVariables, outputVariableName, startVariableMappings, newText, finishedSubTaskTextTemplate, blurbTemplates)
        {
        }

        public IEnumerable<CreatedSubTaskErrand> Items
        {
            get { return items; }
        }

        public override IEnumerable<Errand> Errands
        {
            get
            {
                return Items.Cast<Errand>();
            }
        }

        /// <summary>
        /// Appends without recomputing Pills and without raising OnFinishedSubworkflow.
        /// </summary>
        public void AddItem(CreatedSubTaskErrand item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Each errand becomes one row read from its ResultOrNull, and the column names come from
        /// WorkflowOutputVariables in their declared order.
        /// </summary>
        public override Trinket Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            var inputReader = new RecordTrinketEnumerableReader(
                items.Select(i => i.ResultOrNull),
                WorkflowOutputVariables.Select(v => v.Name));

            return context.TableFactory.CreateTableTrinket(
                inputReader,
                WorkflowOutputVariables.Select(v => v.Name));

        }

        protected override void ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            Dictionary<string, Trinket> resultDictionary;
            // A run with no result still gets an errand, and its templates resolve against an
            // empty trinket space.
            if (resultOrNull != null)
                resultDictionary = resultOrNull.ToDictionary();
            else
                resultDictionary = new Dictionary<string, Trinket>();
            var subworkflowTrinketSpace = new TrinketDictionary(resultDictionary);

            // Each blurb template resolves its title and value against the fields of this one
            // run's result.
            IEnumerable<SubworkflowErrandBlurb> blurbs = BlurbTemplates.Select( bt => new SubworkflowErrandBlurb(bt.Title.ResolveToString(subworkflowTrinketSpace), bt.Value.ResolveToString(subworkflowTrinketSpace)));

            string statusText = FinishedSubTaskTextTemplate.ResolveToString(subworkflowTrinketSpace);

            items.Add(new CreatedSubTaskErrand(statusText, resultOrNull, blurbs, reversible, executionIdentity, this));

            // Runs after the new errand is in the list, so the pills count the errand just added.
            UpdatePills();

            // Raised last, so handlers see the new errand in Items and in the pills.
            if (OnFinishedSubworkflow != null)
                OnFinishedSubworkflow(this, EventArgs.Empty);
        }

        private void UpdatePills()
        {
            // An errand without a result becomes an all-empty row, so the table has exactly one
            // row per errand. For example, two errands, one with result {Amount: 5} and one with
            // none, give two rows, the second with no values.
            var resultDicts = items
                .Select(i => i.HasResult ? i.ResultOrNull.ToDictionary() : new Dictionary<string, Trinket>()).ToList();
            var provider = new MemoryTableTrinketDataProvider(resultDicts, WorkflowOutputVariables.Select(v => v.Name));

            var table = new TableTrinket(provider);

            // Pill templates see a single variable, named by OutputVariableName, that holds the
            // whole results table, not the fields of any single run.
            var trinketDictionary = new TrinketDictionary { { OutputVariableName, table } };
            // Select is lazy, so the templates are resolved each time Pills is enumerated.
            Pills = PillTemplates.Select(pt => pt.ResolveToString(trinketDictionary));
        }

        public void RemoveSubtask(CreatedSubTaskErrand model)
        {
            // List.Remove removes the first equal errand and does nothing if none matches. Pills
            // are rebuilt in either case.
            items.Remove(model);
            UpdatePills();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Errands are packed in list order, and the base subtask's container becomes the
            // parent.
            return new PackedItemCreationSubTask { Items = Packer.PackMany(Items.Cast<ICanBePacked>(), packingContext) }.WithParent(base.Pack(packingContext));
        }

        public ItemCreationSubTask(PackedItemCreationSubTask packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            // Each errand is unpacked with this subtask as its owner. This replaces the list
            // created by the field initializer.
            items = Unpacker.UnpackMany<CreatedSubTaskErrand, OutputSubTask>(packed.Items, packingContext, this).ToList();
        }
    }
}
