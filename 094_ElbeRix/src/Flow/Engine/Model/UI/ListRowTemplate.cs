/*
 * Turns the rows of a TableTrinket into list rows by resolving per-row text templates. Both entry
 * points go through the lazy CreateRows iterator, which reads the table and exposes the current
 * row as a trinket scope. A selector then builds either a NonSelectableListRow or a
 * SelectableListRow; the selectable kind also records its selection on the container. Packing
 * stores all five templates through the packing context.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using ElbeRix.Flow.Engine.Extensions;
using System;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI {
	public class ListRowTemplate : ICanBePacked {
		#region Properties
		public LocalizedTemplateString LargeTextTemplate { get; private set; }
		public LocalizedTemplateString SmallTextTemplate { get; private set; }
		public TemplateString ItemStyleTemplate { get; private set; }
		public TemplateString GroupExpression { get; private set; }
		public LocalizedTemplateString HyperlinkExpression { get; private set; }
		#endregion

		#region Constructors
		public ListRowTemplate(LocalizedTemplateString largeText, LocalizedTemplateString smallText, TemplateString itemStyle, TemplateString groupExpression, LocalizedTemplateString hyperlinkExpression) {
		  this.LargeTextTemplate = largeText;
		  this.SmallTextTemplate = smallText;
		  // A null item style becomes TemplateString.Empty, so the row builders can always resolve
		  // it. The other four templates get no such default, and the packed constructor applies
		  // none either.
		  this.ItemStyleTemplate = itemStyle ?? TemplateString.Empty;
		  this.GroupExpression = groupExpression;
		  this.HyperlinkExpression = hyperlinkExpression;
		}
		#endregion

		#region From OOMetaSurvey
		 internal IEnumerable<NonSelectableListRow> CreateListRows(TableTrinket source, ITrinketSpace trinkets, string languageCode) {
			 // Non-selectable rows use no scan fields, so an empty list is passed and the selector
			 // ignores the resulting empty dictionary.
			 return CreateRows(source, trinkets, languageCode, (index, scope, lang, dict) => CreateRow(index, scope, lang), Enumerable.Empty<string>());
		 }

		 internal IEnumerable<SelectableListRow> CreateSelectableListRows(ISelectableListRowContainer container, TableTrinket source, ITrinketSpace trinkets, string languageCode, TemplateString selectionExpression, IEnumerable<string> scanFields) {
			// selectionExpression is evaluated once for each row, against that row's scope, so
			// rows can start out with different selections.
			return CreateRows(source, trinkets, languageCode, (index, scope, lang, dict) => 
					CreateSelectableRow(container, index, scope, lang, selectionExpression.IsTruthy(scope), dict)
				, scanFields);
		}

		 private IEnumerable<TRow> CreateRows<TRow>(TableTrinket source, ITrinketSpace trinkets, string languageCode, Func<int, ITrinketSpace, string, IDictionary<string, string>, TRow> selector, IEnumerable<string> scanFields) where TRow: ListRow  {
			using (var reader = source.GetReader()) {
			  // The same scope object is passed for every row, so each selector resolves its
			  // strings and scan fields at once, while that row is current.
			  var scope = reader.ToRowTrinketSpace (source.FieldNames, trinkets);
			  // Because this starts at -1 and is pre-incremented, the first row gets index 0, the
			  // second gets 1, and so on.
			  var rowIndex = -1;
			  while (reader.Read ()) {
				 // Each scan field maps to the string form of its value in the current row.
				 // Duplicate names in scanFields make ToDictionary throw ArgumentException.
				 yield return selector (++rowIndex, scope, languageCode, scanFields.ToDictionary(f => f, f => scope.Read(f).ToString()));
			  }
			}
		 }

		private NonSelectableListRow CreateRow(int index, ITrinketSpace trinkets, string languageCode) {
		  return new NonSelectableListRow(index, LargeTextTemplate.ResolveToString(trinkets, languageCode), SmallTextTemplate.ResolveToString(trinkets, languageCode), ItemStyleTemplate.ResolveToString(trinkets), GroupExpression.ResolveToString(trinkets), HyperlinkExpression.ResolveToString(trinkets, languageCode));
		}
		private SelectableListRow CreateSelectableRow(ISelectableListRowContainer container, int index, ITrinketSpace trinkets, string languageCode, bool selected, IDictionary<string, string> scanFields) {
			var row = new SelectableListRow(container, index, LargeTextTemplate.ResolveToString(trinkets, languageCode), SmallTextTemplate.ResolveToString(trinkets, languageCode), ItemStyleTemplate.ResolveToString(trinkets), GroupExpression.ResolveToString(trinkets), scanFields);
		  // The selection state is stored on the container by row index, not on the row itself.
		  container.SetListRowSelected(index, selected);
		  return row;
		}
		#endregion

		#region Packing
		public PackingContainer Pack(PackingContext packingContext) {
			return new PackedListRowTemplate(){
				LargeTextTemplate = packingContext.Pack(LargeTextTemplate),
				SmallTextTemplate = packingContext.Pack(SmallTextTemplate),
				StyleKeyTemplate = packingContext.Pack(ItemStyleTemplate),
				GroupExpressionTemplate = packingContext.Pack(GroupExpression),
				HyperlinkExpressionTemplate = packingContext.Pack(HyperlinkExpression)
			};
		}
		public ListRowTemplate(PackedListRowTemplate packed, PackingContext packingContext) {
			LargeTextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.LargeTextTemplate, packingContext);
			SmallTextTemplate = Unpacker.Unpack<LocalizedTemplateString>(packed.SmallTextTemplate, packingContext);
			ItemStyleTemplate = Unpacker.Unpack<TemplateString>(packed.StyleKeyTemplate, packingContext);
			GroupExpression = Unpacker.Unpack<TemplateString>(packed.GroupExpressionTemplate, packingContext);
			HyperlinkExpression = Unpacker.Unpack<LocalizedTemplateString>(packed.HyperlinkExpressionTemplate, packingContext);
		}
		#endregion
	}
}
