/*
 * Builds a selectable menu from a table-valued source variable and stores the chosen key in one
 * output variable. Create resolves Source to a table trinket and can put an empty-key row first.
 * It then reads each table row, taking the key from the KeyFieldId field and the label from
 * RowText resolved against that row. The selected index is the row whose key text equals the
 * resolved default. Pack and the private packed constructor mirror each other field by field, with
 * Source stored as a type-and-path string; the container constructor copies values that are
 * already converted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class MenuSelectionItemTemplate : InputInteractionItemTemplate, ICanBePacked, ITypeConvertable
	{
		public MenuSelectionItemTemplate(string outputVariableName, LocalizedTemplateString prompt, TemplateString defaultValue, LocalizedTemplateString rowText, bool hasEmptyOption, bool allowEmptyOption, LocalizedTemplateString emptyOptionText, string keyFieldId, VariableUsage source, ReloadMergeStrategy reloadMergeStrategy) : base(outputVariableName, reloadMergeStrategy)
		{
			Prompt = prompt;
			DefaultValue = defaultValue;
			RowText = rowText;
			HasEmptyOption = hasEmptyOption;
			AllowEmptyOption = allowEmptyOption;
			EmptyOptionText = emptyOptionText;
			KeyFieldId = keyFieldId;
			Source = source;
		}

		public LocalizedTemplateString Prompt { get; }

		public TemplateString DefaultValue { get; }

		public LocalizedTemplateString RowText { get; }

		public bool HasEmptyOption { get; }

		public bool AllowEmptyOption { get; }

		public LocalizedTemplateString EmptyOptionText { get; }

		public string KeyFieldId { get; }

		public VariableUsage Source { get; }

		/// <summary>
		/// The output is always a single scalar variable named OutputVariableName; the input
		/// collection is not consulted.
		/// </summary>
		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(OutputVariableName);
		}

		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			var sourceTrinket = await Source.ResolveTrinket(trinkets);
			var dataSource = await sourceTrinket.ConvertToTableTrinketAsync();
			var rows = new List<MenuRow>();
			// Index 0 is the fallback when no key matches the default. That is the empty option
			// when HasEmptyOption is set, otherwise the first data row.
			int selectedIndex = 0;
			// The empty option is added before the data rows, so it sits at index 0 and moves
			// every data row index up by one. Its key is an empty string trinket, and a null
			// resolved text becomes an empty label.
			if (this.HasEmptyOption)
			{
				rows.Add(new MenuRow(StringTrinket.Create(string.Empty), (await this.EmptyOptionText.ResolveToString(trinkets, languageCode)) ?? string.Empty));
			}
			string defaultValue = await this.DefaultValue.ResolveToString(trinkets);
			using (var reader = await dataSource.GetReader())
			{
				// Row-level trinket space over the reader's current row, built from the table's
				// field names together with the outer trinkets, so KeyFieldId and RowText
				// placeholders read the row being iterated.
				var scope = reader.ToRowTrinketSpace(dataSource.FieldNames, trinkets);
				while (await reader.Read())
				{
					Trinket trinket = await scope.Read(this.KeyFieldId);
					string rowText = await this.RowText.ResolveToString(scope, languageCode);
					rows.Add(new MenuRow(trinket, rowText));
					// Keys are compared as their string conversions. A later match overwrites an
					// earlier one, so the last matching row wins. For example, with the empty
					// option and keys A, B, B against default B, rows are [empty, A, B, B] and
					// selectedIndex ends at 3.
					if (defaultValue == trinket.ConvertToStringTrinket().Value)
					{
						selectedIndex = rows.Count - 1;
					}
				}
			}
			string promptText = await this.Prompt.ResolveToString(trinkets, languageCode);
			List<MenuRow> rows2 = rows;
			int selectedIndex2 = selectedIndex;
			bool isHidden = await ConditionToHideTemplate.IsTruthy(trinkets);
			return new MenuSelectionItem(this, promptText, rows2, selectedIndex2, isHidden, habitat);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (string item in ConditionToHideTemplate.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in Prompt.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in DefaultValue.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in RowText.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in EmptyOptionText.GetNamesOfUsedVariables()) yield return item;
			// Source adds only its root name, and only when that name is non-empty. Names are
			// yielded in order without removing duplicates.
			if (!string.IsNullOrEmpty(Source?.RootName))
				yield return Source.RootName;
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedMenuSelectionItemTemplate
			{
				Prompt = packingContext.Pack(this.Prompt),
				DefaultValue = packingContext.Pack(this.DefaultValue),
				RowText = packingContext.Pack(this.RowText),
				HasEmptyOption = this.HasEmptyOption,
				AllowEmptyOption = this.AllowEmptyOption,
				EmptyOptionText = packingContext.Pack(this.EmptyOptionText),
				KeyFieldId = this.KeyFieldId,
				Source = this.Source.ToTypeAndPathString()
			}.WithParent(base.Pack(packingContext));
		}

		private MenuSelectionItemTemplate(PackedMenuSelectionItemTemplate packed, PackingContext context) : base(packed.Parent, context)
		{
			this.Prompt = context.Unpack<LocalizedTemplateString>(packed.Prompt);
			this.DefaultValue = context.Unpack<TemplateString>(packed.DefaultValue);
			this.RowText = context.Unpack<LocalizedTemplateString>(packed.RowText);
			this.HasEmptyOption = packed.HasEmptyOption;
			this.AllowEmptyOption = packed.AllowEmptyOption;
			this.EmptyOptionText = context.Unpack<LocalizedTemplateString>(packed.EmptyOptionText);
			this.KeyFieldId = packed.KeyFieldId;
			this.Source = VariableUsage.ParseWithType(packed.Source);
		}

		internal MenuSelectionItemTemplate(MenuSelectionItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			this.Prompt = container.Prompt;
			this.DefaultValue = container.DefaultValue;
			this.RowText = container.RowText;
			this.HasEmptyOption = container.HasEmptyOption;
			this.AllowEmptyOption = container.AllowEmptyOption;
			this.EmptyOptionText = container.EmptyOptionText;
			this.KeyFieldId = container.KeyFieldId;
			this.Source = container.Source;
		}

		public static MenuSelectionItemTemplate Unpack(PackedMenuSelectionItemTemplate packed, PackingContext context)
		{
			return new MenuSelectionItemTemplate(packed, context);
		}
	}
}
