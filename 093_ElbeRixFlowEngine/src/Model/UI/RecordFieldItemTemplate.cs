/*
 * Describes a read-only display row made of a label and a text, with an optional large-font flag;
 * it writes no variables. Create resolves both texts for the requested language, evaluates the
 * hide condition and builds a RecordFieldItem from them. The public constructor gives each new
 * template a fresh Guid identity. The packed and container constructors take their identity from
 * the parent data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI
{
	public class RecordFieldItemTemplate : InteractionItemTemplate, ICanBePacked, ITypeConvertable
	{
		public RecordFieldItemTemplate(LocalizedTemplateString label, LocalizedTemplateString text, bool useLargeFont) : base(Guid.NewGuid())
		{
			this.Label = label;
			this.Text = text;
			this.UseLargeFont = useLargeFont;
		}

		public LocalizedTemplateString Label { get; private set; }

		public LocalizedTemplateString Text { get; private set; }

		public bool UseLargeFont { get; private set; }

		public override async Task<InteractionItem> Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
			string label = await this.Label.ResolveToString(trinkets, languageCode);
			string text = await this.Text.ResolveToString(trinkets, languageCode);
			bool useLargeFont = UseLargeFont;
			bool isHidden = await ConditionToHideTemplate.IsTruthy(trinkets);
			return new RecordFieldItem(label, text, useLargeFont, this, isHidden);
		}

		/// <summary>
		/// Variables used by the hide condition come before those of Label and Text, and repeats
		/// across them are not removed.
		/// </summary>
		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			foreach (string item in ConditionToHideTemplate.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in Label.GetNamesOfUsedVariables()) yield return item;
			foreach (string item in Text.GetNamesOfUsedVariables()) yield return item;
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedRecordFieldItemTemplate
			{
				Label = Packer.Pack(this.Label, packingContext),
				Text = Packer.Pack(this.Text, packingContext),
				UseLargeFont = this.UseLargeFont
			}.WithParent(base.Pack(packingContext));
		}

		/// <summary>
		/// Only the parent data is passed to the base here, without the context. Text and Label are
		/// unpacked separately, so their order does not matter.
		/// </summary>
		public RecordFieldItemTemplate(PackedRecordFieldItemTemplate packed, PackingContext context) : base(packed.Parent)
		{
			this.Text = Unpacker.Unpack<LocalizedTemplateString>(packed.Text, context);
			this.Label = Unpacker.Unpack<LocalizedTemplateString>(packed.Label, context);
			this.UseLargeFont = packed.UseLargeFont;
		}

		internal RecordFieldItemTemplate(RecordFieldItemTemplateContainer container, PackingContext context) : base(container.Parent, context)
		{
			this.Label = container.Label;
			this.Text = container.Text;
			this.UseLargeFont = container.UseLargeFont;
		}
	}
}
