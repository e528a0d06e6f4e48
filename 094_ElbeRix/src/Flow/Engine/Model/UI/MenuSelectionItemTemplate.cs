/*
 * Builds a single-choice menu from the rows of a table variable and records the chosen key in a
 * simple output variable. Create resolves Source to a table and optionally adds an empty option
 * first. It then reads the table row by row, taking each row's key from KeyFieldId and its display
 * text from RowText evaluated against that row. The starting selection is the row whose key, as a
 * string, equals the resolved default value. Packing goes through Pack, and unpacking goes through
 * the static Unpack, which calls the private packed constructor.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class MenuSelectionItemTemplate : InputInteractionItemTemplate, ICanBePacked
	{
		public LocalizedTemplateString Prompt { get; private set; }
		public TemplateString DefaultValue { get; private set; }
		public LocalizedTemplateString RowText { get; private set; }
		public bool HasEmptyOption { get; private set; }
		public bool AllowEmptyOption { get; private set; }
		public LocalizedTemplateString EmptyOptionText { get; private set; }
		public string KeyFieldId { get; private set; }
		public VariableUsage Source { get; private set; }

		public MenuSelectionItemTemplate(
			string outputVariableName, 
			LocalizedTemplateString prompt, 
			TemplateString defaultValue, 
			LocalizedTemplateString rowText, 
			bool hasEmptyOption, 
			bool allowEmptyOption, 
			LocalizedTemplateString emptyOptionText, 
			string keyFieldId, 
			VariableUsage source) : base(outputVariableName)
		{
			this.Prompt = prompt;
			this.DefaultValue = defaultValue;
			this.RowText = rowText;
			this.HasEmptyOption = hasEmptyOption;
			this.AllowEmptyOption = allowEmptyOption;
			this.EmptyOptionText = emptyOptionText;
			this.KeyFieldId = keyFieldId;
			this.Source = source;
		}

		public override WorkflowVariable GetOutputVariable(WorkflowVariableCollection input)
		{
			return new SimpleVariable(this.OutputVariableName);
		}

		internal override InteractionItem Create(Runtime.ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			TableTrinket effectiveSource = this.Source.ResolveTrinket(trinkets).Convert<TableTrinket>();
			var rows = new List<MenuRow>();
			// With no matching key the selection stays at index 0, which is the empty option when
			// there is one and the first table row otherwise.
			int defaultValueIndex = 0;

			if (this.HasEmptyOption)
			{
				// The empty option's key is an empty string, and a null resolved text is replaced
				// by an empty label.
				rows.Add(new MenuRow(new StringTrinket(string.Empty), this.EmptyOptionText.ResolveToString(trinkets, languageCode) ?? string.Empty));
			}

			// The default is resolved once, without a language code, before any row is read.
			string defaultValue = this.DefaultValue.ResolveToString(trinkets);

			// The using block disposes the reader even if row evaluation throws.
			using (ITableTrinketReader reader = effectiveSource.GetReader())
			{
				// The row scope is built once before the loop, and the values read from it inside
				// the loop belong to the row the last Read moved to.
				ITrinketSpace space = reader.ToRowTrinketSpace(effectiveSource.FieldNames, trinkets);
				while (reader.Read())
				{
					Trinket keyTrinket = space.Read(this.KeyFieldId);
					string rowText = this.RowText.ResolveToString(space, languageCode);
					rows.Add(new MenuRow(keyTrinket, rowText));
					// Keys are compared as strings after conversion. There is no break, so the
					// last match wins: with an empty option, keys A, B, A and default "A", the
					// index is 3.
					if (defaultValue == keyTrinket.Convert<StringTrinket>().Value)
					{
						// Count - 1 is the index of the row just added, which already includes the
						// offset of one from the empty option.
						defaultValueIndex = rows.Count - 1;
					}

				}
			}

			return new MenuSelectionItem(this, this.Prompt.ResolveToString(trinkets, languageCode), rows, defaultValueIndex, habitat);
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


		/// <summary>
		/// Private, so packed instances are created only through the static Unpack below.
		/// </summary>
		private MenuSelectionItemTemplate(PackedMenuSelectionItemTemplate packed, PackingContext context)
			: base(packed.Parent, context)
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

		public static MenuSelectionItemTemplate Unpack(PackedMenuSelectionItemTemplate packed, PackingContext context)
		{
			return new MenuSelectionItemTemplate(packed, context);
		}

	}
}
