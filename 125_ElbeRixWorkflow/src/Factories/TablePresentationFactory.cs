/*
 * Turns a record set resolved from a workflow variable into a table control, with headers from
 * Columns and one row per record holding one cell per column. Each cell's value and style are
 * resolved against a dictionary built from that record alone, which maps field names to field
 * values by position. The enter, exit and save hooks are empty, so no trinket is written.
 */
using Newtonsoft.Json;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Factories
{
    public class TablePresentationFactory : ControlFactory
    {
        /// <summary>
        /// Has no default instance, so it must be assigned before CreateAsync, and its resolved
        /// value must convert to a RecordSetTrinket.
        /// </summary>
        public VariableUsage Source { get; set; }
        public MultilanguageString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }
        public TablePresentationFactoryColumn[] Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        /// <summary>
        /// Title feeds the column header, while Value and Style are resolved once per record to
        /// fill that column's cells; Value and Style have no default and must be set.
        /// </summary>
        public class TablePresentationFactoryColumn
        {
            public MultilanguageString Title { get; set; }
            public VariableString Value { get; set; }
            public VariableString Style { get; set; }
            public bool NumericSorting { get; set; }
            public int Size { get; set; }
        }

        private MultilanguageString prompt = new MultilanguageString();
        /// <summary>
        /// Empty by default, which gives a table with no headers and rows with no cells.
        /// </summary>
        private TablePresentationFactoryColumn[] columns = new TablePresentationFactoryColumn[0];


        public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {        }

        public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
            if (trinkets == null) { throw new ArgumentNullException("trinkets"); }
            RecordSetTrinket table = TrinketConvert.Convert<RecordSetTrinket>(await Source.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
            // This Select is lazy: the titles are resolved only when Columns.ToList() runs in the
            // initializer below, after the prompt and rows are built.
            IEnumerable<TablePresentation.TablePresentationColumn> columns = Columns.Select(c => new TablePresentation.TablePresentationColumn { NumericSorting = c.NumericSorting,  Size = c.Size, Title = c.Title.FirstOrEmpty(languageCodes).ResolveToString(trinkets, workflowTaskScheduler) });

            return new TablePresentation
            {
                Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
                Rows = (await GetRowsAsync(table, trinkets, languageCodes).ConfigureAwait(false)).ToList(),
                Columns = columns.ToList(),
            };
        }
        public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }


        public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
        {
        }
        
        /// <summary>
        /// An empty record set gives an empty list. Cells follow the order of Columns, so cell i
        /// lines up with header i.
        /// </summary>
        private async Task<IEnumerable<TablePresentation.TablePresentationRow>> GetRowsAsync(RecordSetTrinket set, IReadOnlyDictionary<string, TrinketProxy> trinkets, List<string> languageCodes)
        {
            IRecordTrinketReader reader = set.GetReader();
            List<TablePresentation.TablePresentationRow> rows = new List<TablePresentation.TablePresentationRow>();
            while (reader.Read())
            {
                Dictionary<string, TrinketProxy> trinkets2 = new Dictionary<string, TrinketProxy>();
                for (int i = 0; i < reader.Trinkets.Count(); ++i)
                {
                    // Field i is named by FieldNames at the same position, so for fields (Id,
                    // Name) and a record (7, "Ann"), a column Value that references Name resolves
                    // to "Ann". If a name repeats, the later field wins.
                    trinkets2[set.Contract.FieldNames.ElementAt(i)] = new TrinketValue(reader.Trinkets.ElementAt(i));
                }

                TablePresentation.TablePresentationRow row = new TablePresentation.TablePresentationRow
                {
                    Cells = Columns.Select(c => new TablePresentation.TablePresentationCell
                    {
                        Value = c.Value.ResolveToString(trinkets2, null),
                        Style = c.Style.ResolveToString(trinkets2, null)
                    }).ToList()
                };
                rows.Add(row);
            }
            return rows;
        }
    }
}
