using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Common;
using ElbeRix.Connector.Data;
using ListSelection = ElbeRix.Flow.Common.Step.Controls.ListSelection;
using ListSelectionGroup = ElbeRix.Flow.Common.Step.Controls.ListSelection.ListSelectionGroup;
using ListSelectionRow = ElbeRix.Flow.Common.Step.Controls.ListSelection.ListSelectionRow;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;


namespace ElbeRix.Workflow.Factories
{
	/// <summary>
	/// Defines a list selection form.
	/// </summary>
	public class ListSelectionFactory : ControlFactory
	{
		private MultilanguageString prompt = new MultilanguageString();
		private MultilanguageString smallText = new MultilanguageString();
		private MultilanguageString largeText = new MultilanguageString();
		private VariableString itemStyle = new VariableString();

		/// <summary>
		/// Name of target variable.
		/// </summary>
		public string Target { get; set; }

		/// <summary>
		/// Source array of elements used to populate the options.
		/// </summary>
		public VariableUsage Source { get; set; }

		/// <summary>
		/// Prompt to ask before creating the item view.
		/// </summary>
		public MultilanguageString Prompt { get { return prompt; } set { prompt = value; } }

		/// <summary>
		/// One of the texts to make up the item view.
		/// </summary>
		public MultilanguageString LargeText { get { return largeText; } set { largeText = value; } }

		/// <summary>
		/// One of the texts to make up the item view.
		/// </summary>
		public MultilanguageString SmallText { get { return smallText; } set { smallText = value; } }

		/// <summary>
		/// Style ID of this selection item.
		/// </summary>
		public VariableString ItemStyle { get { return itemStyle; } set { itemStyle = value; } }

		/// <summary>
		/// The group text will be taken from the this Field ID.
		/// </summary>
		public string GroupFieldId { get; set; }

		/// <summary>
		/// The value that will be used on the pseudo Target
		/// </summary>
		public string KeyFieldId { get; set; }

		/// <summary>
		/// Set this to true if you only want the keyvalue, and not the entire record put on the Target on ExitAsync
		/// </summary>
		public bool SelectKeyFieldOnly { get; set; }

		/// <summary>
		/// Set this to true if you want the user to be able to input any value.
		/// If the entered value doesn't match any key field, the first entry in the recordset will be chosen.
		/// </summary>
		public bool AllowOutsideKeys { get; set; }

		/// <summary>
		/// Set this to true if the autoshow feature of the list view should be set.
		/// If there's a history value, the view is shown when entering the step.
		/// Otherwise it is instantly shown.
		/// </summary>
		public bool AutoShow { get; set; }

		/// <summary>
		/// Allow for multiple seleciton options, therefore making the target variable a chained recordset
		/// </summary>
		public bool MultiSelect { get; set; }

		public async override Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{

		}

		public async override Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null) { throw new ArgumentNullException("trinkets"); }

			// With no Source the list is empty, so no groups are built and any restored selection
			// can only resolve to -1.
			var records = Source == null ? new List<RecordTrinket>() : (await Source.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)).Convert<RecordSetTrinket>().GetEnumerator().AsEnumerable().ToList();

			var rows = (await GetRowsAsync(records, trinkets, languageCodes).ConfigureAwait(false)).ToList();
			var groups = new List<ListSelectionGroup>();
			// Groups keep the order in which their text first appears, and rows keep record order
			// within a group. Rows whose group text is null join the group with empty text.
			foreach (var row in rows)
			{
				var rowGroupText = row.GroupText ?? "";
				var group = groups.Find(g => g.Text == rowGroupText);
				if (group == null)
				{
					group = new ListSelectionGroup() { Text = rowGroupText };
					groups.Add(group);
				}
				group.Rows.Add(row);
			}

			//Set value if there's a history.
			var selectedIndices = new List<int>();
			TrinketProxy selectionsProxy;
			try
			{
				// The history holds one "LargeText#SmallText" string per earlier choice, as
				// written by SaveStateAsync, and is matched back to rows by that text.
				if (trinkets.TryGetHistoryValue(Target + "_selections", out selectionsProxy) && selectionsProxy != null)
				{
					var selections = await selectionsProxy.ResolveAsync(trinkets, workflowTaskScheduler);
                    
					foreach (var selection in selections.Convert<EnumerableTrinket>())
					{
						// The flattened row order follows group order, not record order, so an
						// index here can differ from the row's GlobalIndex when groups are
						// interleaved.
						var allRows = groups.SelectMany(g => g.Rows).ToList();
						// A selection with no matching row adds -1. Two rows with the same large
						// and small text always resolve to the first of them.
						selectedIndices.Add(
							allRows.IndexOf(
								allRows.FirstOrDefault(x => x.LargeText + "#" + x.SmallText == selection.ToString())
							)
						);
						
					}
				}
			}
			catch (Exception)
			{
				// Any failure while restoring history drops every earlier selection rather than
				// keeping a partial list.
				selectedIndices = new List<int>();
			}

			// The control writes its choice to Target + "_indices". SaveStateAsync later turns
			// those indices into the real Target value.
			var listSelection = new ListSelection()
			{
				Target = Target + "_indices",
				Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				GroupFieldId = GroupFieldId,
				KeyFieldId = KeyFieldId,
				SelectKeyFieldOnly = SelectKeyFieldOnly,
				AllowOutsideKeys = AllowOutsideKeys,
				Groups = groups,
				SelectedIndices = selectedIndices,
				AutoShow = AutoShow,
				MultiSelect = MultiSelect,
			};
			return listSelection;
		}

		public async override Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// Fails unless SaveStateAsync has already written Target, which only happens when
			// Target + "_indices" is present.
			if (!trinkets.ContainsKey(Target))
			{
				throw new InvalidOperationException("Missing value.");
			}
		}

		public async override Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy indices;
			if (trinkets.TryGetValue(Target + "_indices", out indices))
			{
				var inds = await indices.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
				IEnumerable<int> selectedIndices;
				// A string or number is read as a bracketed list, so "[0,2]" gives "0" and "2". An
				// enumerable is read item by item, and any other type throws.
				var indicesStr = inds is StringTrinket || inds is NumericTrinket
				                 ? inds.ToString().Trim(new char[]{ '[', ']' }).Split(new char[]{ ',' })
				                 : inds is EnumerableTrinket 
								 ? ((EnumerableTrinket)inds).Items.Select(x => x.ToString())
								 : throw new InvalidOperationException();
				// Entries that do not parse as an integer become -1 and are dropped with the
				// negatives. For "[]" the one empty entry is dropped, so nothing is selected.
				selectedIndices = indicesStr.Select(x => 
				{
					int t;
					return int.TryParse(x, out t) ? t : -1;
				}).Where(x => x >= 0);
				var selections = new List<string>();
				var records = new List<RecordTrinket>();
				foreach (var i in selectedIndices)
				{
					// Each index is used as a row position in Source, which assumes the control's
					// indices count records in Source order.
					var recordReference = 
						new RecordSetRowVariableReference(Source, new NumericTrinket(i));
					
					var record = (await recordReference.ResolveAsync(trinkets, 
					                                          workflowTaskScheduler).ConfigureAwait(false)).Convert<RecordTrinket>();
					
					var row = await CreateRowAsync(
						record, 
						languageCodes.ToList()
					);
					// Rebuilding the same "LargeText#SmallText" key as CreateAsync is what lets
					// the history match these rows again next time.
					selections.Add(row.LargeText + "#" + row.SmallText);
					records.Add( (RecordTrinket)
					             await recordReference.ResolveAsync(trinkets, 
					                                                                   workflowTaskScheduler).ConfigureAwait(false));
				}
				if (this.MultiSelect)
				{
					if (this.SelectKeyFieldOnly)
					{
						// Multi-select with SelectKeyFieldOnly stores only the key field value of
						// each chosen record.
						trinkets[Target] = 
							new EnumerableTrinket(
								records.Select(x => x[KeyFieldId])
							);
					}
					else
					{
						// The new record set reuses Source's contract and field names and holds
						// copies of each chosen record's dictionary.
						var recordSet = 
							(await Source.ResolveAsync(trinkets, workflowTaskScheduler)).Convert<RecordSetTrinket>();
						trinkets[Target] =
							new RecordSetTrinket(
								recordSet.Contract,
								new RecordSetTrinket.SerializableRecordSetTrinketProvider(
									records.Select(x => x.Dictionary.ToDictionary(
										y => y.Key, 
										y => y.Value)
									).ToList(), 
									recordSet.Contract.FieldNames)
							);
					}
				}
				else 
				{
					// With no valid index in single-select mode, Target is left unchanged.
					if (records.Any())
					{
						if (this.SelectKeyFieldOnly)
						{
							// Only the first valid index counts when MultiSelect is off.
							trinkets[Target] = records.First()[KeyFieldId];
						}
						else
						{
							trinkets[Target] = records.First();
						}
					}
				}
				//Save history value

				trinkets[Target + "_selections"] 
					= new EnumerableTrinket( 
						selections.Select(x => new StringTrinket(x))
					);
			}
		}

		private async Task<IEnumerable<ListSelectionRow>> GetRowsAsync(IEnumerable<RecordTrinket> records, IReadOnlyDictionary<string, TrinketProxy> trinkets, List<string> languageCodes)
		{
			var rows = new List<ListSelectionRow>();
			foreach (var record in records.Select(@record => CreateRowAsync(@record, languageCodes)))
			{
				rows.Add(await record.ConfigureAwait(false));
				// GlobalIndex is the row's position in record order, counted from 0.
				rows.Last().GlobalIndex = rows.Count() - 1;
			}
			return rows;
		}

		private async Task<ListSelectionRow> CreateRowAsync(RecordTrinket record, List<string> languageCodes)
		{
			var trinkets = new Dictionary<string, TrinketProxy>();
			// Record fields are exposed as variables, so the texts and style can refer to the
			// record's own fields.
			foreach (var field in record)
			{
				trinkets[field.Key] = new TrinketValue(field.Value);
			}
			// No scheduler is passed here, so these texts resolve only against the record's
			// fields.
			var small = await SmallText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, null).ConfigureAwait(false);
			var large = await LargeText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, null).ConfigureAwait(false);
			return new ListSelectionRow
			{
				LargeText = large,
				SmallText = small,
				ItemStyle = await ItemStyle.ResolveToStringAsync(trinkets, null).ConfigureAwait(false),
				GroupText = string.IsNullOrEmpty(GroupFieldId) ? null : ((TrinketValue)trinkets[GroupFieldId]).Trinket.ToNativeType().ToString(),
			};
		}
	}
}
