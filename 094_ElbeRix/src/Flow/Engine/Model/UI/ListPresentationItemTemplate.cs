/*
 * Builds a read-only list interaction item from a table held in a workflow variable. Create
 * resolves Source to a trinket and converts it to a TableTrinket. RowTemplate then turns the
 * table's rows into NonSelectableListRows, which are paired with the resolved prompt in a
 * ListPresentationItem. Packing stores Source as a type-and-path string that ParseWithType reads
 * back.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI {
	public class ListPresentationItemTemplate : InteractionItemTemplate, ICanBePacked {
		#region Properties
		public LocalizedTemplateString Prompt { get; private set; }
		public ListRowTemplate RowTemplate { get; private set; }
		public VariableUsage Source { get; private set; }
		#endregion

		#region Constructors
		public ListPresentationItemTemplate(LocalizedTemplateString prompt, ListRowTemplate rowTemplate, VariableUsage source) : base (Guid.NewGuid())
		{
			this.Prompt = prompt;
			this.Source = source;
			this.RowTemplate = rowTemplate;
		}
		#endregion

		#region IInteractionItemTemplate Members
		internal override InteractionItem Create(ITrinketSpace trinkets, string languageCode, IInteractionItemHabitat habitat)
		{
         var table = TrinketConvert.Convert<TableTrinket>(Source.ResolveTrinket(trinkets));
			// CreateListRows returns a lazy iterator, so the table reader is opened only when
			// these rows are enumerated, not during this call.
			var rows = RowTemplate.CreateListRows(table, trinkets, languageCode);
			var prompt = Prompt.ResolveToString(trinkets, languageCode);
			return new ListPresentationItem(this, prompt, rows);
		}
		#endregion

		#region Packing
		public PackingContainer Pack(PackingContext context) {
			return new PackedListPresentationItemTemplate() {
				RowTemplate = context.Pack(RowTemplate),
				Source = Source.ToTypeAndPathString(),
				Prompt = context.Pack(Prompt)
			}.WithParent(base.Pack(context));
		}
		public ListPresentationItemTemplate(PackedListPresentationItemTemplate packed, PackingContext context) : base (packed.Parent) {
			RowTemplate = Unpacker.Unpack<ListRowTemplate>(packed.RowTemplate, context);
			// Source is restored from plain text, not through the packing context as RowTemplate
			// and Prompt are.
			Source = VariableUsage.ParseWithType((string)packed.Source);
			Prompt = Unpacker.Unpack<LocalizedTemplateString>(packed.Prompt, context);
		}
		#endregion
	}
}
