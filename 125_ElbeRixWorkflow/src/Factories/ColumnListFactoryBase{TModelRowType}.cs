using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Workflow.Factories;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    /// <summary>
    /// Base class for factories of list controls (grids) whose rows are created from a record set.
    /// </summary>
    public abstract class ColumnListFactoryBase<TModelRowType> : ColumnListFactoryBase
        where TModelRowType : ColumnListBase.Row
    {
        /// <summary>
        /// Creates the row instances of this control's data set
        /// </summary>
        /// <param name="trinket">The recordset containing the data for the list</param>
        protected abstract List<TModelRowType> CreateRows(IEnumerable<string> columnNames, RecordSetTrinket trinket);

        /// <summary>
        /// TRUE, if changes of row items should be tracked.
        /// Default is FALSE
        /// </summary>
        public bool UseChangeTracking { get; set; }

        /// <summary>
        /// Name of the target trinket whose history values are used as the data of the list.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Definitions of the list's columns.
        /// </summary>
        public List<GridFactoryColumnDefinition> ColumnDefinitions { get; set; }

        /// <summary>
        /// Optional order in which the columns are written, given as column indices.
        /// </summary>
        public List<int> ColumnWriteOrder { get; set; }

        /// <summary>
        /// An optional variable, that can contain a record set that is used as the data source for this
        /// list control. Variable value must be a RecordSetTrinket.
        /// </summary>
        public VariableUsage SourceOrNull { get; set; }

        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes,
            IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        /// <summary>
        /// Maps one configured column to its display column. The title is taken in the first
        /// language in languageCodes that has one, or is empty otherwise, and is then resolved
        /// against the current trinkets.
        /// </summary>
        protected async Task<ColumnDefinition> CreateColumnModel(GridFactoryColumnDefinition factory,
            WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (factory is TextGridFactoryColumnDefinition)
            {
                var textFactory = factory as TextGridFactoryColumnDefinition;

                return new TextColumnDefinition()
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    IsEditable = textFactory.IsEditable,
                    IsEditableForNewRows = textFactory.IsEditableForNewRows,
                    IsVisible = textFactory.IsVisible,
                    IsMandatory = textFactory.IsMandatory,
                    DefaultValue = await (textFactory.DefaultValue).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    ForceUppercase = textFactory.ForceUppercase,
                    ValueType = (ElbeRix.Flow.Common.Step.Controls.Columns.TextColumnValueType)textFactory.ValueType,
                    FormatString = textFactory.FormatString
                };
            }
            
            if (factory is ComputedGridFactoryColumnDefinition)
            {
                var computedFactory = factory as ComputedGridFactoryColumnDefinition;

                return new ComputedColumnDefinition()
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    IsVisible = computedFactory.IsVisible,
                    ValueTemplate = await TrinketLiveValue.Create(computedFactory.ValueTemplate,
                        trinkets,
                        computedFactory.Dependencies,
                        workflowTaskScheduler),

                    ValueType = (ElbeRix.Flow.Common.Step.Controls.Columns.TextColumnValueType)computedFactory.ValueType,
                    FormatString = computedFactory.FormatString
                };
            }

            if (factory is ValueListGridFactoryColumnDefinition)
            {
                var valueListFactory = factory as ValueListGridFactoryColumnDefinition;

                return new ValueListColumnDefinition()
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    KeyValueListTemplate = await TrinketLiveValue.Create(valueListFactory.KeyValueListTemplate,
                        trinkets,
                        valueListFactory.Dependencies,
                        workflowTaskScheduler),
                    IsMandatory = valueListFactory.IsMandatory,
                    IsEditableForNewRows = valueListFactory.IsEditableForNewRows
                };
            }

            if (factory is CheckboxGridFactoryColumnDefinition)
            {
                var checkboxFactory = factory as CheckboxGridFactoryColumnDefinition;

                return new CheckboxColumnDefinition()
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    CheckedByDefault = checkboxFactory.CheckedByDefault,
                    IsEditableForNewRows = checkboxFactory.IsEditableForNewRows
                };
            }

            // Only the four column kinds above are supported. Any other subclass of
            // GridFactoryColumnDefinition fails here when the control is built.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Works out which record set fills the list. It also updates the Target + "_previous"
        /// entry so the next call can tell whether the source changed.
        /// </summary>
        protected async Task<List<TModelRowType>> CreateData(IEnumerable<string> columnNames, WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            // Checked before anything else because every branch below reads or writes history
            // through trinkets.
            if (trinkets == null)
            {
                throw new ArgumentNullException("trinkets");
            }

            // Stays null when no "_previous" entry exists. That null marks this as the first load
            // for this Target and decides which branch below runs.
            var historySourceTrinket = (StringTrinket) null; // GUID of the source that was loaded before, if any
            TrinketProxy historyEntryTarget;

            // get the companion key that tracks which source was loaded into the target:
            if (trinkets.TryGetHistoryValue(Target + "_previous", out historyEntryTarget))
            {
                // Previous must be a StringTrinket.
                var prevTrinket = await historyEntryTarget.ResolveAsync(trinkets, workflowTaskScheduler);
                // The saved GUID is read before it is overwritten further down. The comparison
                // below must use the value from the earlier step, not the one written in this
                // call.
                historySourceTrinket = TrinketConvert.Convert<StringTrinket>(prevTrinket);
            }

            // read source trinket (recordset), but prefer the target value if the source has not changed
            RecordSetTrinket sourceRecordsetTrinket = null; // default: no intended import by a source trinket
            if (SourceOrNull != null)
            {
                // A direct cast, so a value that is not a RecordSetTrinket throws. The Guid read
                // that follows also needs a non-null result.
                sourceRecordsetTrinket = (RecordSetTrinket)(await SourceOrNull.ResolveAsync(trinkets, workflowTaskScheduler));

                // update the history tracker with the GUID of the source:
                trinkets[Target + "_previous"] = new StringTrinket(sourceRecordsetTrinket.Guid.ToString());
            }

            // Reload the saved target rows only on a first visit with no source configured: no
            // source was resolved and no earlier source GUID was saved. If a source GUID was saved
            // but no source is configured now, neither branch runs and the list starts empty.
            if ((sourceRecordsetTrinket == null) && (historySourceTrinket == null) && (trinkets.TryGetHistoryValue(Target, out historyEntryTarget)))
            {
                // no import from source, but history target, therefore start with import of this recordset if given.
                var trinket = await historyEntryTarget.ResolveAsync(trinkets, workflowTaskScheduler);
                sourceRecordsetTrinket = TrinketConvert.Convert<RecordSetTrinket>(trinket);
            }
            else if ((historySourceTrinket != null) && (sourceRecordsetTrinket != null))
            {
                // The saved values under Target are kept only when the source is the same record
                // set, compared by GUID, as the one loaded last time. A different GUID means a new
                // import, so the fresh source rows replace what the user edited before.
                if (sourceRecordsetTrinket.Guid.ToString() == historySourceTrinket.Value)
                {
                    // no change in source trinket (determined by GUID) found, therefore load actual history values from the target trinket's key.
                    if (trinkets.TryGetHistoryValue(Target, out historyEntryTarget))
                    {
                        var trinket = await historyEntryTarget.ResolveAsync(trinkets, workflowTaskScheduler);

                        sourceRecordsetTrinket = TrinketConvert.Convert<RecordSetTrinket>(trinket);
                    }
                }
            }
            
            if (sourceRecordsetTrinket != null)
            {
                // Any source that ends up non-null feeds CreateRows, whether it is the configured
                // source or the saved target values. The subclass cannot tell which one it got.
                return CreateRows(columnNames, sourceRecordsetTrinket);
            }
            else
            {
                // With no source and no saved rows, the grid starts with zero rows instead of
                // null.
                return new List<TModelRowType>(); // returns an empty list of rows
            }
        }

    }
}
