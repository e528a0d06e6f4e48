/*
 * Runs a child workflow as a subtask, keeps each finished run's result record, and turns the
 * records into display strings ("pills") and an output table. When a child run finishes, its
 * record is appended, the subtask is marked invoked, the pills are rebuilt from templates, and
 * then OnFinishedSubworkflow is raised. Output builds a new table from the same record list. Pack
 * and the packing constructor carry templates, pills, the variable schema, output name, invoke
 * flags and records, so a restored instance keeps its run history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class VerbSubTask : SubTask, ICanBePacked
    {
        public VerbSubTask(string text, string iconString, Guid workflowVersion, bool allowMultipleInvokes, IEnumerable<TemplateString> pillTemplates, Model.Variables.WorkflowVariableCollection workflowOutputVariables, string outputVariableName, VariableMappingCollection startVariableMappings)
            : base(text, iconString, workflowVersion, startVariableMappings)
        {
            OutputVariableName = outputVariableName;
            PillTemplates = pillTemplates;
            WorkflowOutputVariables = workflowOutputVariables;
            this.allowMultipleInvokes = allowMultipleInvokes;

            this.Pills = new List<string>();

            // No records exist yet, so this call leaves Pills as the empty list set just above.
            UpdatePills();
        }

        /// <summary>
        /// Results of finished child runs in completion order; null results are not stored here.
        /// </summary>
        private List<RecordTrinket> resultTrinkets = new List<RecordTrinket>();
        private List<string> pills;
        private bool invoked;
        private readonly bool allowMultipleInvokes;

        /// <summary>
        /// Gets whether executing the subtask is currently valid.
        /// </summary>
        public bool CanRunSubTask
        {
            get
            {
                // True until the first child run finishes; after that, true only if multiple
                // invokes are allowed. The flag is set on completion, not on start, so a run still
                // in progress does not block another.
                return this.allowMultipleInvokes || !this.invoked;
            }
        }

        /// <summary>
        /// Gets or sets the templates that inform how the pills are generated.
        /// </summary>
        protected IEnumerable<TemplateString> PillTemplates { get; private set; }

        /// <summary>
        /// Gets or sets the names of all the pills to surface.
        /// </summary>
        public IEnumerable<string> Pills
        {
            get
            {
                return this.pills;
            }
            set
            {
                // ToList evaluates the lazy Select assigned by UpdatePills once, so templates are
                // not resolved again on every read.
                this.pills = value.ToList();
            }
        }

        public Model.Variables.WorkflowVariableCollection WorkflowOutputVariables { get; private set; }

        public string OutputVariableName { get; private set; }

        public EventHandler OnFinishedSubworkflow;

        protected override void ChildExecutionFinished(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            // A null result still counts as an invocation below, but adds no row.
            if (resultOrNull != null)
            {
                resultTrinkets.Add(resultOrNull);
            }

            invoked = true;

            // Pills are rebuilt before listeners are raised, so a handler reading Pills sees this
            // result.
            UpdatePills();

            if (OnFinishedSubworkflow != null)
                OnFinishedSubworkflow(this, EventArgs.Empty);
        }

        public Trinket Output(ITrinketSpace trinkets, IExecutionContext context)
        {
            // The reader and the table both take their columns from the output variables' names,
            // in the same order.
            var tableTrinketReader = new RecordTrinketEnumerableReader(resultTrinkets, WorkflowOutputVariables.Select(v => v.Name));
            return context.TableFactory.CreateTableTrinket(tableTrinketReader, WorkflowOutputVariables.Select(v => v.Name));
        }

        private void UpdatePills()
        {
            // With no records, Pills keeps its previous value rather than being cleared.
            if (resultTrinkets.Any())
            {
                var data = resultTrinkets.Select(r => r.ToDictionary()).ToList();
                var memoryProvider = new MemoryTableTrinketDataProvider(data, WorkflowOutputVariables.Select(v => v.Name));

                var tableTrinket = new TableTrinket(memoryProvider);

                // Templates resolve against a single variable, OutputVariableName, bound to a
                // table of all records so far. After two runs, for example, each template sees a
                // two-row table.
                TrinketDictionary trinketDictionary = new TrinketDictionary
                {
                    {OutputVariableName, tableTrinket}
                };

                Pills = PillTemplates.Select(pt => pt.ResolveToString(trinketDictionary));
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Holds only this class's fields and hangs the base class's packed state off it as the
            // parent; the constructor below reads the same fields back.
            return new PackedVerbSubTask
            {
                PillTemplates = Packer.PackMany(PillTemplates.Cast<ICanBePacked>(), packingContext),
                Pills = Pills.ToList(),
                WorkflowOutputVariables = Scripting.VariableSchema.Create(WorkflowOutputVariables),
                OutputVariableName = OutputVariableName,
                AllowMultipleInvokes = this.allowMultipleInvokes,
                Invoked = this.invoked,
                ResultTrinkets = Packer.PackMany(this.resultTrinkets.Cast<ICanBePacked>(), packingContext),
            }.WithParent(base.Pack(packingContext));
        }

        public VerbSubTask(PackedVerbSubTask packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            // Missing templates, pills or schema fall back to empty values instead of failing.
            this.PillTemplates = packed.PillTemplates != null ? Unpacker.UnpackMany<TemplateString>(packed.PillTemplates, packingContext) : new List<TemplateString>();
            this.Pills = packed.Pills != null ? packed.Pills.Thing : new List<string>();
            this.WorkflowOutputVariables = packed.WorkflowOutputVariables != null ? new Model.Variables.WorkflowVariableCollection(Scripting.VariableSchema.Parse((string)packed.WorkflowOutputVariables)) : Model.Variables.WorkflowVariableCollection.Empty();
            // Fills in a missing name on the packed object itself, so reading its Value below does
            // not fail.
            if (packed.OutputVariableName == null)
            {
                packed.OutputVariableName = string.Empty;
            }
            // An empty name is replaced by a new short GUID, so unpacking the same data twice
            // gives different output names.
            this.OutputVariableName = !string.IsNullOrEmpty(packed.OutputVariableName.Value) ? packed.OutputVariableName.Value : Framework.Util.GuidExtensions.ToShortGuid(Guid.NewGuid());
            this.allowMultipleInvokes = packed.AllowMultipleInvokes;
            this.invoked = packed.Invoked;
            this.resultTrinkets = Unpacker.UnpackMany<RecordTrinket>(packed.ResultTrinkets, packingContext).ToList();
        }
    }
}
