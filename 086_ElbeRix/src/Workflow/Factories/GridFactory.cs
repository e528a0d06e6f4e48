/*
 * Turns a grid definition into a grid control for a workflow step. CreateAsync builds each column
 * model in ColumnDefinitions order. It then passes those column names to CreateData for the row
 * data and resolves the prompt for the first matching language. CreateRows reads a record set into
 * GridRow objects, one per record, reading cells by column name so their positions line up with
 * ColumnDefinitions. The exit and save hooks do nothing for grids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Flow.Common.Step.Controls.Grid;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
    public class GridFactory : ColumnListFactoryBase<GridRow>
    {
        private MultilanguageString prompt = new MultilanguageString();

        public bool AllowAddRows { get; set; }

        public bool AllowDeleteRows { get; set; }

        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        protected override List<GridRow> CreateRows(IEnumerable<string> columnNames, RecordSetTrinket trinket)
        {
            var rows = new List<GridRow>();
            // Checked once per call so the per-row state lookup below only reads "RowState" when
            // the record set actually has that field.
            var hasRowState = trinket.Contract.FieldNames.Contains("RowState");

            using (var reader = trinket.GetReader())
            {
                while (reader.Read())
                {
                    // Cells follow the order of columnNames, with an empty string for a column the
                    // record set lacks; for columns "Name","Qty" against a record set without
                    // "Qty", a row gives ["Alice", ""].
                    var cells = new List<string>(columnNames.Select(c => trinket.Contract.FieldNames.Contains(c) ? reader[c].ToString() : ""));
                    // Indexes cells by ColumnDefinitions position, so this relies on columnNames
                    // having the same order and at least as many entries as ColumnDefinitions.
                    for (var index = 0; index < this.ColumnDefinitions.Count; index++)
                    {
                        if (this.ColumnDefinitions[index] is CheckboxGridFactoryColumnDefinition)
                        {
                            // Checkbox cells are normalised by converting the raw text to a
                            // boolean trinket and back to its string form.
                            cells[index] =
                                new StringTrinket(cells[index])
                                    .Convert<BooleanTrinket>()
                                    .ToString();
                        }
                    }

                    ColumnListBase.RowState rowState;
                    // Without change tracking, or when the field is absent or holds text that is
                    // not a RowState name, the row is treated as Unchanged.
                    if (this.UseChangeTracking && hasRowState)
                    {
                        if (!Enum.TryParse(reader["RowState"].ToString(), out rowState))
                        {
                            rowState = ColumnListBase.RowState.Unchanged;
                        }
                    }
                    else
                    {
                        rowState = ColumnListBase.RowState.Unchanged;
                    }
                    // Each row gets a fresh Guid on every call, so row ids differ each time the
                    // rows are created.
                    rows.Add(new GridRow { RowState = rowState, Cells = cells, Guid = Guid.NewGuid() });
                }
            }
            return rows;
        }

        public async override Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            var columns = new List<ColumnDefinition>();
            foreach (var colDef in ColumnDefinitions)
            {
                // Awaited one at a time so the column list keeps the definition order that the
                // cell names below depend on.
                columns.Add(await this.CreateColumnModel(colDef, trinkets, languageCodes, workflowTaskScheduler));
            }
            var grid = new ElbeRix.Flow.Common.Step.Controls.Grid
            {
                Target = Target,
                IsFocusable = true,
                ColumnDefinitions = columns,
                ColumnWriteOrder = ColumnWriteOrder,
                AllowAddRows = AllowAddRows,
                AllowDeleteRows = AllowDeleteRows,
                UseChangeTracking = UseChangeTracking,
                __Rows = await this.CreateData(columns.Select(c => c.Name), trinkets, workflowTaskScheduler),
                Prompt = await VariableStringEx.ResolveToStringAsync(Prompt.FirstOrEmpty(languageCodes), trinkets, workflowTaskScheduler).ConfigureAwait(false),
            };

            return grid;
        }

        public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }

        public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }
    }
}
