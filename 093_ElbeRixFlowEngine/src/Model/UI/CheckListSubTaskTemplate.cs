/*
 * Describes a checklist sub-task whose entries are built from the rows of a table variable. Create
 * resolves Source to a trinket and uses it as a TableTrinket. It resolves the header text, pills
 * and "new" text for the language and builds an empty CheckListSubTask. It then streams one
 * CheckListSubTaskErrand per table row through CreateCheckListItems and adds each one to that
 * sub-task. Each row becomes a RecordTrinket whose fields are chained in front of the outer
 * trinkets, so per-row templates can use both column values and workflow variables. Pack and the
 * two constructors round-trip the checklist-only settings, storing Source as a type-and-path
 * string and the merge strategy as its enum name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class CheckListSubTaskTemplate : OutputSubTaskTemplate, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// The shared sub-task settings go to the base class; only the checklist-only values are
        /// kept on this class.
        /// </summary>
        public CheckListSubTaskTemplate(LocalizedTemplateString text, IEnumerable<LocalizedTemplateString> pills, Guid workflowVersion, string outputVariableName, WorkflowVariableCollection outputVariables, string iconString, IEnumerable<SubTaskItemBlurbTemplate> postBlurbTemplates, VariableMappingCollection startVariableMappings, IEnumerable<SubTaskItemBlurbTemplate> preBlurbTemplates, bool allowAdd, LocalizedTemplateString newTextTemplate, LocalizedTemplateString finishedSubTaskTextTemplate, VariableUsage source, string currentRowName, ReloadMergeStrategy reloadMergeStrategy, string uniqueIdColumn) : base(text, workflowVersion, outputVariableName, outputVariables, startVariableMappings, iconString, pills, postBlurbTemplates, newTextTemplate, finishedSubTaskTextTemplate)
        {
            PreBlurbTemplates = preBlurbTemplates;
            AllowAdd = allowAdd;
            Source = source;
            CurrentRowName = currentRowName;
            ReloadMergeStrategy = reloadMergeStrategy;
            UniqueIdColumn = uniqueIdColumn;
        }

        public VariableUsage Source { get; private set; }

        public string CurrentRowName { get; private set; }

        /// <summary>
        /// These two are get-only, so only constructors can assign them, and each of the three
        /// constructors does.
        /// </summary>
        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public string UniqueIdColumn { get; }

        public IEnumerable<SubTaskItemBlurbTemplate> PreBlurbTemplates { get; private set; }

        public bool AllowAdd { get; private set; }

        public override async Task<SubTask> Create(ITrinketSpace trinkets, string languageCode)
        {
            var source = await Source.ResolveTrinket(trinkets);
            // The rows of the checklist are read from this trinket as a table.
            var table = source as TableTrinket;

            var text = await Text.ResolveToString(trinkets, languageCode);

            var icon = IconString;

            // Pills are only translated by language, not resolved against trinkets as Text and
            // NewTextTemplate are. Select is lazy, so each pill is translated when the sequence is
            // enumerated.
            var pills = Pills.Select(p => p.GetTranslationOrDefault(languageCode));

            var newText = await NewTextTemplate.ResolveToString(trinkets, languageCode);

            // The sub-task starts with no errands; rows are added afterwards so that each errand
            // can be given this checklist as its parent.
            var checklist = new CheckListSubTask(text, icon, pills, newText, WorkflowVersion, WorkflowOutputVariables, OutputVariableName, PostBlurbTemplates.ToBlurbRuntimeList(languageCode), FinishedSubTaskTextTemplate.GetTranslationOrDefault(languageCode), Enumerable.Empty<CheckListSubTaskErrand>(), AllowAdd, CurrentRowName, StartVariableMappings, UniqueIdColumn, ReloadMergeStrategy);

            // Rows are awaited one at a time, so errands are added in the reader's row order.
            await foreach (var checkListItem in CreateCheckListItems(table, trinkets, languageCode, checklist))
            {
                checklist.AddItem(checkListItem);
            }

            return checklist;
        }

        private async IAsyncEnumerable<CheckListSubTaskErrand> CreateCheckListItems(TableTrinket table, ITrinketSpace trinkets, string languageCode, CheckListSubTask parent)
        {
            // The using wraps the yielding loop, so the reader is disposed when enumeration ends,
            // including when a consumer stops early.
            using (var reader = await table.GetReader())
            {
                while (await reader.Read())
                {
                    // Each row becomes a record keyed by the table's field names, which is what
                    // lets per-row templates refer to columns by name.
                    RecordTrinket record = reader.ToRecordTrinket(table.FieldNames);

                    async Task<IEnumerable<SubworkflowErrandBlurb>> CreateBlurbs()
                    {
                        // The row's fields are placed before the outer trinkets in the chain.
                        var combinedTrinketSpace = new ChainedTrinketSpace(record.ToTrinketSpace(), trinkets);

                        // Each pre-blurb's title and value are both resolved in the combined
                        // space, giving one blurb per template for every row.
                        return await PreBlurbTemplates.SelectAsync(async bt => new SubworkflowErrandBlurb(await bt.Title.ResolveToString(combinedTrinketSpace, languageCode), await bt.Value.ResolveToString(combinedTrinketSpace, languageCode)));
                    }

                    // The errand title is resolved against the row and the outer trinkets together,
                    // like the pre-blurbs, so it can refer to columns and workflow variables.
                    var errandTitle = await FinishedSubTaskTextTemplate.ResolveToString(new ChainedTrinketSpace(record.ToTrinketSpace(), trinkets), languageCode);
                    var blurbs = await CreateBlurbs();

                    // Each errand keeps the row record and a reference to the parent checklist.
                    yield return new CheckListSubTaskErrand(errandTitle, blurbs, record, parent);
                }
            }
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var variableName in base.GetNamesOfUsedVariables())
            {
                yield return variableName;
            }

            // Only the root variable of Source is reported, and only when Source is set and its
            // root name is non-empty. A null Source is tolerated here.
            if (!string.IsNullOrEmpty(Source?.RootName))
            {
                yield return Source.RootName;
            }

            // A null PreBlurbTemplates collection contributes no names.
            foreach (var variableName in PreBlurbTemplates?.SelectMany(p => p.GetNamesOfUsedVariables()) ?? Enumerable.Empty<string>())
            {
                yield return variableName;
            }
        }

        #region Serialization and TypeConversion
        public PackingContainer Pack(PackingContext packingContext)
        {
            // Pre-blurbs are packed through PackMany as ICanBePacked. Source is written with
            // ToTypeAndPathString, which ParseWithType reads back, and the merge strategy is
            // written by name for ToEnum to restore.
            return new PackedCheckListSubTaskTemplate()
            {
                PreBlurbTemplates = Packer.PackMany(PreBlurbTemplates.Cast<ICanBePacked>(), packingContext),
                AllowAdd = AllowAdd,
                Source = Source.ToTypeAndPathString(),
                CurrentRowName = CurrentRowName,
                UniqueIdColumn = UniqueIdColumn,
                ReloadMergeStrategy = ReloadMergeStrategy.ToString()
            }.WithParent(base.Pack(packingContext));
        }

        /// <summary>
        /// Data packed without a merge strategy reads it as the JSON form's first version does,
        /// as DiscardChanges.
        /// </summary>
        public CheckListSubTaskTemplate(PackedCheckListSubTaskTemplate packed, PackingContext context): base(packed.Parent, context)
        {
            PreBlurbTemplates = Unpacker.UnpackMany<SubTaskItemBlurbTemplate>(packed.PreBlurbTemplates, context);
            // The casts expect AllowAdd, Source, CurrentRowName and UniqueIdColumn in the packed
            // data; only the merge strategy has a fallback.
            AllowAdd = (bool)packed.AllowAdd;
            Source = VariableUsage.ParseWithType((string)packed.Source);
            CurrentRowName = (string)packed.CurrentRowName;
            UniqueIdColumn = (string)packed.UniqueIdColumn;
            ReloadMergeStrategy = packed.ReloadMergeStrategy != null ? ((string)packed.ReloadMergeStrategy).ToEnum<ReloadMergeStrategy>() : ReloadMergeStrategy.DiscardChanges;
        }

        /// <summary>
        /// Restores from the JSON form's container, with UniqueIdColumn and ReloadMergeStrategy.
        /// </summary>
        internal CheckListSubTaskTemplate(CheckListSubTaskTemplateContainer container, PackingContext context) : base(container.Parent, context)
        {
            // Container values are already typed, so they are copied directly with no parsing.
            PreBlurbTemplates = container.PreBlurbTemplates;
            AllowAdd = container.AllowAdd;
            Source = container.Source;
            CurrentRowName = container.CurrentRowName;
            UniqueIdColumn = container.UniqueIdColumn;
            ReloadMergeStrategy = container.ReloadMergeStrategy;
        }
        #endregion


    }
}
