/*
 * Builds the column models and the row data for a list-style control from its factory settings.
 * CreateColumnModel turns each column definition into the matching column model, resolving titles
 * and defaults against the workflow values. CreateData picks which record set to show: the source
 * from SourceOrNull, or the value kept in history under Target. It then hands that record set to
 * the subclass's CreateRows. Between presentations, the source record's Guid is stored under
 * Target + "_previous", so a later call can tell whether the source changed and whether the
 * history value still applies.
 */
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Factories
{
    /// <summary>
    /// Subclasses supply CreateRows, which turns a record set into rows of TModelRowType.
    /// </summary>
    public abstract class ColumnListFactoryBase<TModelRowType> : ColumnListFactoryBase where TModelRowType : Flow.Common.Step.Controls.ColumnListBase.Row
    {
        #region - Properties -

        public bool UseChangeTracking { get; set; }

        /// <summary>
        /// Key of the list's value in the workflow values, and the prefix of the "_previous" key
        /// that holds the last source Guid.
        /// </summary>
        public string Target { get; set; }

        public List<GridFactoryColumnDefinition> ColumnDefinitions { get; set; }

        public List<int> ColumnWriteOrder { get; set; }

        /// <summary>
        /// Optional variable yielding the source record set; when it is null, CreateData can only
        /// use a history value.
        /// </summary>
        public VariableUsage SourceOrNull { get; set; }

        #endregion

        #region - Methods -

        /// <summary>
        /// The entry hook has an empty body here, so entering has no effect at this level.
        /// </summary>
        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {

        }

        /// <summary>
        /// Chooses the column model by the runtime type of factory, testing text, computed, value
        /// list and checkbox in that order; each branch resolves the title from the entry
        /// FirstOrEmpty picks for languageCodes.
        /// </summary>
        protected async Task<ColumnDefinition> CreateColumnModel(GridFactoryColumnDefinition factory, WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (factory is TextGridFactoryColumnDefinition textColumn)
            {
                return new TextColumnDefinition
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    IsEditable = textColumn.IsEditable,
                    IsEditableForNewRows = textColumn.IsEditableForNewRows,
                    IsVisible = textColumn.IsVisible,
                    IsMandatory = textColumn.IsMandatory,
                    DefaultValue = await textColumn.DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    ForceUppercase = textColumn.ForceUppercase,
                    ValueType = (ElbeRix.Flow.Common.Step.Controls.Columns.TextColumnValueType)textColumn.ValueType,
                    FormatString = textColumn.FormatString
                };
            }
            else if (factory is ComputedGridFactoryColumnDefinition computedColumn)
            {
                return new ComputedColumnDefinition
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    ValueTemplate = await Trinkets.TrinketLiveValue.Create(computedColumn.ValueTemplate, trinkets, computedColumn.Dependencies, workflowTaskScheduler),
                    IsVisible = computedColumn.IsVisible,
                    ValueType = (ElbeRix.Flow.Common.Step.Controls.Columns.TextColumnValueType)computedColumn.ValueType,
                    FormatString = computedColumn.FormatString,
                };
            }
            else if (factory is ValueListGridFactoryColumnDefinition valueListColumn)
            {
                return new ValueListColumnDefinition
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    KeyValueListTemplate = await Trinkets.TrinketLiveValue.Create(valueListColumn.KeyValueListTemplate, trinkets, valueListColumn.Dependencies, workflowTaskScheduler),
                    IsMandatory = valueListColumn.IsMandatory,
                    IsEditableForNewRows = valueListColumn.IsEditableForNewRows,
                };
            }
            else if (factory is CheckboxGridFactoryColumnDefinition checkboxGridFactoryColumnDefinition)
            {
                return new CheckboxColumnDefinition
                {
                    Name = factory.Name,
                    Title = await factory.Title.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler),
                    CheckedByDefault = checkboxGridFactoryColumnDefinition.CheckedByDefault,
                    IsEditableForNewRows = checkboxGridFactoryColumnDefinition.IsEditableForNewRows,
                };
            }

            // Any other column definition type falls through to this exception.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the rows from the history value when it still belongs to the same source,
        /// otherwise from the current source, and otherwise an empty list.
        /// </summary>
        protected async Task<List<TModelRowType>> CreateData(IEnumerable<string> columnNames, WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null)
                throw new ArgumentNullException(nameof(trinkets));

            // Check if the source record has changed since the last presentation of this control (When returning to this control the entire presentation is rebuilt, therefore we need to check).
            // If the source changed, enough the value from the history as current value can't be correct.
            StringTrinket? previousSourceGuid = null;

            // The previous Guid must be read before it is overwritten below, or the comparison
            // would always see the current Guid.
            if (trinkets.TryGetHistoryValue(Target + "_previous", out var previousSourceGuidProxy))
            {
                var previousSourceGuidTrinket = await previousSourceGuidProxy.ResolveAsync(trinkets, workflowTaskScheduler);
                previousSourceGuid = TrinketConvert.Convert<StringTrinket>(previousSourceGuidTrinket);
            }

            RecordSetTrinket? sourceRecord = null;

            if (SourceOrNull != null)
            {
                var sourceRecordTrinket = await SourceOrNull.ResolveAsync(trinkets, workflowTaskScheduler);
                // The direct cast requires the variable to resolve to a RecordSetTrinket.
                sourceRecord = (RecordSetTrinket)sourceRecordTrinket;

                // Records the current source Guid for the next presentation of this control.
                trinkets[Target + "_previous"] = new StringTrinket(sourceRecord.Guid.ToString());
            }

            TrinketProxy? trinketProxy;

            // With no source configured and no Guid stored earlier, the saved value under Target
            // is the only data available.
            if (sourceRecord == null && previousSourceGuid == null && trinkets.TryGetHistoryValue(Target, out trinketProxy))
            {
                var trinket = await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler);
                sourceRecord = TrinketConvert.Convert<RecordSetTrinket>(trinket);
            }
            else if (sourceRecord != null && previousSourceGuid != null)
            {
                // Example: previous Guid "A" and current source "A" gives the history value,
                // keeping earlier edits; current source "B" keeps the fresh source record; a first
                // visit without a previous Guid also keeps the source.
                if (sourceRecord.Guid.ToString() == previousSourceGuid.Value && trinkets.TryGetHistoryValue(Target, out trinketProxy))
                {
                    var trinket = await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler);
                    sourceRecord = TrinketConvert.Convert<RecordSetTrinket>(trinket);
                }
            }

            // If the current value is available in the history and the target record hasn't been changed, use the history value.
            if (sourceRecord != null)
                return CreateRows(columnNames, sourceRecord);

            // Also reached when no source resolves but a previous Guid exists, because neither
            // branch above applies then.
            return new List<TModelRowType>();
        }

        /// <summary>
        /// Implemented by subclasses to build one row per record, limited to the given column
        /// names.
        /// </summary>
        protected abstract List<TModelRowType> CreateRows(IEnumerable<string> columnNames, RecordSetTrinket trinket);

        #endregion
    }
}
