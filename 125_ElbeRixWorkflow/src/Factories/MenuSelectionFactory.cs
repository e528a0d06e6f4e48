/*
 * Shows a list of records as a single-choice menu and maps the chosen row back to a key value.
 * CreateAsync renders one text per record from the RowText template. It preselects a row by
 * comparing each record's KeyFieldId field with the remembered or default value. The control
 * reports its choice as an index under Target plus "_index". SaveStateAsync turns that index into
 * the key value under Target and the row text under Target plus "_text", and ExitAsync then checks
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Common;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Factories
{
	public class MenuSelectionFactory : ControlFactory
	{
		private MultilanguageString prompt = new MultilanguageString();
		/// <summary>
		/// Template applied to each record to produce its menu row; it resolves against that
		/// record's own fields (see CreateRowAsync).
		/// </summary>
		private MultilanguageString rowText = new MultilanguageString();
		private VariableString defaultValue = new VariableString();

		public string Target
		{
			get;
			set;
		}

		public VariableUsage Source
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

		public MultilanguageString RowText
		{
			get
			{
				return this.rowText;
			}
			set
			{
				this.rowText = value;
			}
		}

		public VariableString DefaultValue
		{
			get
			{
				return this.defaultValue;
			}
			set
			{
				this.defaultValue = value;
			}
		}

		public bool HasEmptyOption
		{
			get;
			set;
		}

		public bool AllowEmptyOptionSelection
		{
			get;
			set;
		}

		public MultilanguageString EmptyOptionText
		{
			get;
			set;
		}

		public string KeyFieldId
		{
			get;
			set;
		}

		public override async Task EnterAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		public override async Task<Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			List<RecordTrinket> records;
			if (trinkets == null)
				throw new ArgumentNullException("trinkets");
			// Without a Source the menu has no rows, so the selected index stays -1.
			if (Source == null)
				records = new List<RecordTrinket>();
			else
			{
				Trinket trinket = await Source.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
				records = TrinketConvert.Convert<RecordSetTrinket>(trinket).GetEnumerator().AsEnumerable().ToList();
			}
			IEnumerable<string> rows = await GetRowsAsync(records, trinkets, languageCodes).ConfigureAwait(false);
			List<string> rows2 = rows.ToList();
			int selectedIndex = -1;
			try
			{
				TrinketProxy currentValueProxy;
				if (!trinkets.TryGetHistoryValue(Target, out currentValueProxy) || currentValueProxy == null)
				{
					string defaultValueString = await DefaultValue.ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
					currentValueProxy = new StringTrinket(defaultValueString);
				}
				// The first record whose key, compared as text, equals the current value is
				// selected; with keys "A", "B", "C" and a value of "B", the index is 1.
				for (int index = 0; index < records.Count; index++)
				{
					if (records[index][KeyFieldId].ToNativeType().ToString() == currentValueProxy.ToString())
					{
						selectedIndex = index;
						break;
					}
				}
			}
			catch (Exception)
			{
				// Any exception while resolving the default or reading keys leaves the menu with
				// nothing selected, so the step does not fail.
				selectedIndex = -1;
			}
			// Unlike Prompt and RowText, EmptyOptionText has no initial value and may be null, in
			// which case an empty string is sent.
			string emptyOptionText = (EmptyOptionText != null)
				? await EmptyOptionText.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false)
				: string.Empty;
			return new MenuSelection
			{
				Target = Target + "_index",
				SelectedIndex = selectedIndex,
				Prompt = await Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false),
				KeyFieldId = KeyFieldId,
				HasEmptyOption = HasEmptyOption,
				AllowEmptyOptionSelection = AllowEmptyOptionSelection,
				EmptyOptionText = emptyOptionText,
				Rows = rows2
			};
		}

		public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			TrinketProxy indexProxy;
			if (trinkets.TryGetValue(Target + "_index", out indexProxy))
			{
				// An index of "-1" means no row: the old text is dropped and an empty string is
				// stored under Target, so ExitAsync still finds a value.
				if (indexProxy.ToString() == "-1")
				{
					trinkets.Remove(Target + "_text");
					trinkets[Target] = new StringTrinket();
				}
				else
				{
					// The stored index picks the row out of Source, and that row's key field
					// becomes the value. The row text is rebuilt with the same template used for
					// the list.
					RecordSetRowVariableReference recordReference = new RecordSetRowVariableReference(Source, new TrinketReference(Target + "_index"));
					Trinket record = await recordReference.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);
					Trinket value = await new RecordFieldVariableReference(recordReference, KeyFieldId).ResolveAsync(trinkets, workflowTaskScheduler);
					string text = await CreateRowAsync((RecordTrinket)record, languageCodes.ToList());
					trinkets[Target + "_text"] = new StringTrinket(text);
					trinkets[Target] = value;
				}
			}
		}

		public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// An empty selection is rejected unless AllowEmptyOptionSelection is set. Target must
			// also hold a value, which SaveStateAsync writes whenever an index was stored.
			if (trinkets[Target + "_index"].ToString() == "-1" && !AllowEmptyOptionSelection)
			{
				throw new InvalidOperationException("Menu Selection does not allow empty selection.");
			}
			if (!trinkets.ContainsKey(Target))
			{
				throw new InvalidOperationException("Missing value.");
			}
		}

		private async Task<IEnumerable<string>> GetRowsAsync(IEnumerable<RecordTrinket> records, IReadOnlyDictionary<string, TrinketProxy> trinkets, IEnumerable<string> languageCodes)
		{
			string[] languageCodesArray = ((languageCodes as string[]) ?? languageCodes.ToArray());
			List<string> rows = new List<string>();
			// The query is lazy, so each row task starts only when the loop reaches it and is
			// awaited before the next one, which keeps the rows in record order.
			foreach (Task<string> item in from record in records
			select CreateRowAsync(record, languageCodesArray))
			{
				List<string> list = rows;
				string text = await item.ConfigureAwait(false);
				list.Add(text);
			}
			return rows;
		}

		private async Task<string> CreateRowAsync(RecordTrinket record, IEnumerable<string> languagesCodes)
		{
			// Copying each field into a fresh dictionary makes RowText resolve against this
			// record's fields alone, with no scheduler, rather than against the workflow's
			// trinkets.
			Dictionary<string, TrinketProxy> recordTrinkets = new Dictionary<string, TrinketProxy>();
			foreach (KeyValuePair<string, Trinket> item in record)
			{
				recordTrinkets[item.Key] = new TrinketValue(item.Value);
			}
			return await RowText.FirstOrEmpty(languagesCodes).ResolveToStringAsync(recordTrinkets, null).ConfigureAwait(false);
		}
	}
}
