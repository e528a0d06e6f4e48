/*
 * Builds an editable list control from a workflow record set and writes the edited target back as
 * a record set. CreateAsync resolves each column definition into a column model. It resolves the
 * prompt and the two row text templates for the first matching language, then asks the base class
 * for row data. CreateRows turns each record into string cells, a row state and a fresh identity.
 * SaveStateAsync converts Target to a record set, and ExitAsync does nothing.
 */
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Flow.Common.Step.Controls.EditList;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace ElbeRix.Workflow.Factories
{
	public class EditListFactory : ColumnListFactoryBase<EditListRow>
	{
		private MultilanguageString prompt;
		public MultilanguageString LargeRowText
		{
			get;
			set;
		}
		public MultilanguageString SmallRowText
		{
			get;
			set;
		}
		public MultilanguageString Prompt
		{
			get
			{
				return this.prompt;
			}
			set
			{
				this.prompt = value;
			}
		}
		public bool OptIn
		{
			get;
			set;
		}
		public EditListFactory()
		{
			this.prompt = new MultilanguageString();
		}
		protected override List<EditListRow> CreateRows(IEnumerable<string> columnNames, RecordSetTrinket trinket)
		{
			List<EditListRow> list = new List<EditListRow>();
			// The record set's field list is checked once for a "RowState" field, so the per-row
			// code only needs this flag.
			bool flag = trinket.Contract.FieldNames.Contains("RowState");
			using (IRecordTrinketReader recordTrinketReader = trinket.GetReader())
			{
				while (recordTrinketReader.Read())
				{
					// Cells follow the order of columnNames. A column the record set lacks becomes
					// an empty cell rather than a failed reader lookup.
					var list2 = from c in columnNames
	select trinket.Contract.FieldNames.Contains(c) ? recordTrinketReader[c].ToString() : "";
					List<string> values = list2.ToList<string>();
					// The same index i addresses ColumnDefinitions and values, so columnNames must
					// be in definition order and at least as long as ColumnDefinitions.
					for (int i = 0; i < base.ColumnDefinitions.Count; i++)
					{
						if (base.ColumnDefinitions[i] is ColumnListFactoryBase.CheckboxGridFactoryColumnDefinition)
						{
							// Checkbox cells are passed through BooleanTrinket, so the cell holds
							// that trinket's string form rather than the source text.
							values[i] = TrinketConvert.Convert<BooleanTrinket>(new StringTrinket(values[i])).ToString();
						}
					}
					ColumnListBase.RowState rowState;
					// The stored state is read only when change tracking is on and the field
					// exists. Text that is not a RowState name falls back to Unchanged.
					if (base.UseChangeTracking && flag)
					{
						if (!Enum.TryParse<ColumnListBase.RowState>(recordTrinketReader["RowState"].ToString(), out rowState))
						{
							rowState = ColumnListBase.RowState.Unchanged;
						}
					}
					else
					{
						rowState = ColumnListBase.RowState.Unchanged;
					}
					// Every row gets a new Guid, so row identities differ on each call even for
					// identical data.
					list.Add(new EditListRow
					{
						RowState = rowState,
						Cells = values,
						Guid = Guid.NewGuid()
					});
				}
			}
			return list;
		}
		public async override Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			List<ColumnDefinition> columns = new List<ColumnDefinition>();
			// Columns are awaited one at a time, so the list keeps the order of ColumnDefinitions.
			foreach (ColumnListFactoryBase.GridFactoryColumnDefinition current in base.ColumnDefinitions)
			{
				ColumnDefinition item = await this.CreateColumnModel(current, trinkets, languageCodes, workflowTaskScheduler);
				columns.Add(item);
			}
			// The control always gets UseChangeTracking = true, whatever the base setting.
			// Template symbols are gathered from every language string and deduplicated, not only
			// from the chosen language. Rows are requested by the names of the columns just built.
			EditList result = new EditList
			{
				Target = this.Target,
				IsFocusable = true,
				ColumnDefinitions = columns,
				ColumnWriteOrder = base.ColumnWriteOrder,
				UseChangeTracking = true,
				OptIn = this.OptIn,
				Prompt = await this.Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				LargeTextTemplate = await ElbeRix.Workflow.Trinkets.TrinketLiveValue.Create(this.LargeRowText.FirstOrEmpty(languageCodes), trinkets, (from s in this.LargeRowText.Strings
	select s.Text into vs
	from s in vs.AllSymbols
	select s).Distinct<string>(), workflowTaskScheduler),
				SmallTextTemplate = await ElbeRix.Workflow.Trinkets.TrinketLiveValue.Create(this.SmallRowText.FirstOrEmpty(languageCodes), trinkets, (from s in this.SmallRowText.Strings
	select s.Text into vs
	from s in vs.AllSymbols
	select s).Distinct<string>(), workflowTaskScheduler),
				__Rows = await base.CreateData((
	from c in columns
	select c.Name).ToList<string>(), trinkets, workflowTaskScheduler)
			};
			return result;
		}
		public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy trinketProxy;
			// The target is replaced by its resolved value converted to a record set. If Target is
			// absent, nothing happens.
			if (trinkets.TryGetValue(this.Target, out trinketProxy))
			{
				trinkets[this.Target] = TrinketConvert.Convert<RecordSetTrinket>(await trinketProxy.ResolveAsync(trinkets, workflowTaskScheduler));
			}
		}
		public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}
	}
}
