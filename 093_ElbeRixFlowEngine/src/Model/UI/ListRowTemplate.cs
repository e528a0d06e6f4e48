/*
 * Holds the per-row text templates of a list and evaluates them once for each row of a table. Both
 * row builders go through CreateRows, which opens a reader on the table, builds one row scope and
 * calls a selector for every row read. The non-selectable selector runs CreateRow. The selectable
 * one runs CreateSelectableRow, which also records the row's initial selection in the caller's
 * container. Pack and the packed constructor translate the five templates to and from their packed
 * fields.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI
{
    public class ListRowTemplate : ICanBePacked, ITypeConvertable
    {
        public LocalizedTemplateString LargeTextTemplate { get; private set; }
        public LocalizedTemplateString SmallTextTemplate { get; private set; }
        public TemplateString ItemStyleTemplate { get; private set; }
        public TemplateString GroupExpression { get; private set; }
        public LocalizedTemplateString HyperlinkExpression { get; private set; }

        public ListRowTemplate(LocalizedTemplateString largeText, LocalizedTemplateString smallText, TemplateString itemStyle, TemplateString groupExpression, LocalizedTemplateString hyperlinkExpression)
        {
            this.LargeTextTemplate = largeText;
            this.SmallTextTemplate = smallText;
            // Only ItemStyleTemplate gets an empty fallback here, so CreateRow can resolve and
            // trim it even when no style was given.
            this.ItemStyleTemplate = itemStyle ?? TemplateString.Empty;
            this.GroupExpression = groupExpression;
            this.HyperlinkExpression = hyperlinkExpression;
        }

        internal Task<IReadOnlyCollection<NonSelectableListRow>> CreateListRows(TableTrinket source, ITrinketSpace trinkets, string languageCode)
        {
            // Non-selectable rows scan no fields, so the dictionary handed to the selector is
            // empty and the lambda ignores it.
            return this.CreateRows<NonSelectableListRow>(source, trinkets, languageCode, (index, scope, lang, dict) => this.CreateRow(index, scope, lang), Enumerable.Empty<string>());
        }

        internal Task<IReadOnlyCollection<SelectableListRow>> CreateSelectableListRows(ISelectableListRowContainer container, TableTrinket source, ITrinketSpace trinkets, string languageCode, TemplateString selectionExpression, IEnumerable<string> scanFields)
        {
            // The selection expression is evaluated per row with that row's scope, so each row can
            // start selected or not depending on its own field values.
            return this.CreateRows<SelectableListRow>(source, trinkets, languageCode, (index, scope, lang, dict) => this.CreateSelectableRow(container, index, scope, lang, selectionExpression.IsTruthy(scope), dict), scanFields);
        }

        private async Task<IReadOnlyCollection<TRow>> CreateRows<TRow>(TableTrinket source, ITrinketSpace trinkets, string languageCode, Func<int, ITrinketSpace, string, IReadOnlyDictionary<string, string> , Task<TRow>> selector, IEnumerable<string> scanFields) where TRow : ListRow
        {
            var output = new List<TRow>();
            // The using block disposes the reader once all rows are read, and also if a template
            // throws partway through.
            using (ITableTrinketReader reader = await source.GetReader())
            {
                // The scope is created once from the table's field names and the outer trinkets,
                // and the same object is used for every row read.
                ITrinketSpace scope = reader.ToRowTrinketSpace(source.FieldNames, trinkets);
                // Starting at -1 with a pre-increment numbers rows from zero: a table of three
                // rows yields indices 0, 1 and 2, which are also the keys under which the
                // container stores selection.
                int index = -1;
                while (await reader.Read())
                {
                    // Each scanned field is read from the current row and turned into a string
                    // before the selector runs, so the dictionary holds only this row's values.
                    Dictionary<string, string> fields = await scanFields.ToDictionaryAsyncValue(f => f, async f => (await scope.Read(f)).ToString());
                    output.Add(await selector(++index, scope, languageCode, fields));
                }
                return output;
            }
        }

        private async Task<NonSelectableListRow> CreateRow(int index, ITrinketSpace trinkets, string languageCode)
        {
            int localIndex = index;
            string largeText = await this.LargeTextTemplate.ResolveToString(trinkets, languageCode);
            string smallText = await this.SmallTextTemplate.ResolveToString(trinkets, languageCode);
            var itemStyle = (await this.ItemStyleTemplate.ResolveToString(trinkets)).Trim();
            var groupStyle = await this.GroupExpression.ResolveToString(trinkets);
            // Only non-selectable rows carry a hyperlink, because CreateSelectableRow does not
            // resolve HyperlinkExpression.
            var hyperlink = await HyperlinkExpression.ResolveToString(trinkets, languageCode);
            return new NonSelectableListRow(localIndex, largeText, smallText, itemStyle, groupStyle, hyperlink);
        }

        private async Task<SelectableListRow> CreateSelectableRow(ISelectableListRowContainer container, int index, ITrinketSpace trinkets, string languageCode, ValueTask<bool> selected, IReadOnlyDictionary<string, string> scanFields)
        {
            var row = new SelectableListRow(container, index, await this.LargeTextTemplate.ResolveToString(trinkets, languageCode), await this.SmallTextTemplate.ResolveToString(trinkets, languageCode), (await this.ItemStyleTemplate.ResolveToString(trinkets)).Trim(), await this.GroupExpression.ResolveToString(trinkets), scanFields);
            // The row is built before its selection is stored, and the ValueTask is awaited
            // exactly once here. The container records selection by index, so the index must match
            // the row's position.
            container.SetListRowSelected(index, await selected);
            return row;
        }

        /// <summary>
        /// Names from all five templates are yielded in field order without deduplication.
        /// </summary>
        public IEnumerable<string> GetNamesOfUsedVariables()
        {
            foreach (var item in LargeTextTemplate.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in SmallTextTemplate.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in ItemStyleTemplate.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in GroupExpression.GetNamesOfUsedVariables())
                yield return item;
            foreach (var item in HyperlinkExpression.GetNamesOfUsedVariables())
                yield return item;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // ItemStyleTemplate is stored under StyleKeyTemplate and GroupExpression under
            // GroupExpressionTemplate. The packed constructor reads the same fields, so renaming
            // one side breaks the round trip.
            PackedListRowTemplate packed = new PackedListRowTemplate
            {
                LargeTextTemplate = packingContext.Pack(this.LargeTextTemplate),
                SmallTextTemplate = packingContext.Pack(this.SmallTextTemplate),
                StyleKeyTemplate = packingContext.Pack(this.ItemStyleTemplate),
                GroupExpressionTemplate = packingContext.Pack(this.GroupExpression),
                HyperlinkExpressionTemplate = packingContext.Pack(this.HyperlinkExpression)
            };
            return packed;
        }

        public ListRowTemplate(PackedListRowTemplate packed, PackingContext packingContext)
        {
            this.LargeTextTemplate = packed.LargeTextTemplate.Unpack<LocalizedTemplateString>(packingContext);
            this.SmallTextTemplate = packed.SmallTextTemplate.Unpack<LocalizedTemplateString>(packingContext);
            this.ItemStyleTemplate = packed.StyleKeyTemplate.Unpack<TemplateString>(packingContext);
            this.GroupExpression = packed.GroupExpressionTemplate.Unpack<TemplateString>(packingContext);
            this.HyperlinkExpression = packed.HyperlinkExpressionTemplate.Unpack<LocalizedTemplateString>(packingContext);
        }
    }
}
