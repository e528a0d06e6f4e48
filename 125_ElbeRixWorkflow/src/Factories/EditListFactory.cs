/*
 * Builds an editable list control from a record set trinket and writes its state back as a record
 * set. CreateAsync resolves each column definition, the prompt and the large and small row text
 * templates for the given language codes, then fills the control's rows through the base class's
 * CreateData. CreateRows turns each record into one row of cell strings with a row state.
 * SaveStateAsync replaces the Target trinket with its resolved value converted to a record set,
 * and ExitAsync does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Flow;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Workflow.Factories;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class EditListFactory : ColumnListFactoryBase<EditList.EditListRow>
    {

        // Normal row text.
        public MultilanguageString LargeRowText { get; set; }

        // Condensed row text.
        public MultilanguageString SmallRowText { get; set; }

        /// <summary>
        /// Starts as an empty MultilanguageString so that CreateAsync can call FirstOrEmpty on it
        /// when no prompt was assigned.
        /// </summary>
        private MultilanguageString prompt = new MultilanguageString();
        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        // Opt-In rows.
        public bool OptIn { get; set; }

        /// <summary>
        /// Reads every record and produces one row per record, each with a fresh Guid and cells in
        /// the order of columnNames.
        /// </summary>
        protected override List<EditList.EditListRow> CreateRows(IEnumerable<string> columnNames, RecordSetTrinket trinket)
        {
            var list = new List<EditList.EditListRow>();

            // Checked once, before reading, so each record can look up RowState only when the
            // contract has that field.
            var changeTrackingPresent = trinket.Contract.FieldNames.Contains("RowState");

            using (var reader = trinket.GetReader())
            {
                while (reader.Read())
                {
                    // Columns the contract lacks become empty strings, e.g. columns Name and Age
                    // with only Name in the contract give ["Alice", ""].
                    var rendered = columnNames.Select(c => trinket.Contract.FieldNames.Contains(c) ? reader[c].ToString() : "").ToList();

                    // Cells are indexed by position in ColumnDefinitions, so columnNames must list
                    // at least as many columns, in the same order.
                    for (int i = 0; i < ColumnDefinitions.Count; i++)
                    {
                        if (ColumnDefinitions[i] is CheckboxGridFactoryColumnDefinition)
                        {
                            // Checkbox cells are normalized by converting the text to a boolean
                            // trinket and back to text.
                            rendered[i] = TrinketConvert.Convert<BooleanTrinket>(new StringTrinket(rendered[i])).ToString();
                        }
                    }
                    ColumnListBase.RowState rs;
                    // The record's own RowState is used only when the factory enables change
                    // tracking and the field exists; otherwise every row starts as Unchanged.
                    if (UseChangeTracking && changeTrackingPresent)
                    {
                        // An unparsable RowState value falls back to Unchanged instead of throwing.
                        if (!Enum.TryParse(reader["RowState"].ToString(), out rs))
                        {
                            rs = ColumnListBase.RowState.Unchanged;
                        }
                    }
                    else
                    {
                        rs = ColumnListBase.RowState.Unchanged;
                    }

                    list.Add(new EditList.EditListRow() { RowState = rs, Cells = rendered, Guid = Guid.NewGuid() });
                }
            }

            return list;
        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var columnDefinitions = new List<ColumnDefinition>();
            foreach (var columnDefinition in ColumnDefinitions)
                columnDefinitions.Add(await CreateColumnModel(columnDefinition, trinkets, languageCodes, workflowTaskScheduler));

            // The control always gets UseChangeTracking set to true, whatever the factory's own
            // UseChangeTracking setting is.
            var tc = new EditList()
            {
                Target = Target,
                IsFocusable = true,
                ColumnDefinitions = columnDefinitions,
                ColumnWriteOrder = ColumnWriteOrder,

                UseChangeTracking = true,
                OptIn = OptIn
            };

            tc.Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
            // Symbols are gathered from the text in every language, not only the chosen one, with
            // duplicates removed.
            tc.LargeTextTemplate = await TrinketLiveValue.Create(LargeRowText.FirstOrEmpty(languageCodes), trinkets, LargeRowText.Strings.Select(s => s.Text).SelectMany(vs => vs.AllSymbols).Distinct(), workflowTaskScheduler);
            tc.SmallTextTemplate = await TrinketLiveValue.Create(SmallRowText.FirstOrEmpty(languageCodes), trinkets, SmallRowText.Strings.Select(s => s.Text).SelectMany(vs => vs.AllSymbols).Distinct(), workflowTaskScheduler);

            // Rows are read using the names of the resolved column models.
            tc.__Rows = await CreateData(columnDefinitions.Select(c => c.Name), trinkets, workflowTaskScheduler);

            return tc;
        }
        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            TrinketProxy tp;
            // When Target has no entry, nothing is saved.
            if (trinkets.TryGetValue(Target, out tp))
            {
                // Replaces the proxy with its resolved value converted to a record set.
                trinkets[Target] = TrinketConvert.Convert<RecordSetTrinket>(await tp.ResolveAsync(trinkets, workflowTaskScheduler));
            }
        }
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {

        }
    }
}
