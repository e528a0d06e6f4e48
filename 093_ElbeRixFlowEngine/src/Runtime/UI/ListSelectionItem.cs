/*
 * Lets the user pick one or several rows from a list and turns the choice into records of a source
 * table. The rows and their selection live in a SelectableListRowCollection. A reload keeps
 * selections by matching row texts, and scanned barcodes can be matched against the template's
 * match fields. ToTrinket uses the selected indices to fetch records from the table resolved from
 * the template's source. Packed data lacking some fields gets defaults on unpack.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListSelectionItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public ListSelectionItem(
            string prompt,
            bool autoShow,
            bool allowEmpty,
            ListSelectionInlineOption inlineOption,
            SelectableListRowCollection rows,
            ListSelectionItemTemplate template,
            bool hidden,
            IInteractionItemHabitat habitat) :
            base(template, hidden, habitat)
        {
            Rows = rows;
            Prompt = prompt;
            this.AutoShow = autoShow;
            this.InlineOption = inlineOption;
            this.AllowEmpty = allowEmpty;
        }

        public bool AllowEmpty { get; private set; }
        public bool AutoShow { get; private set; }
        public ListSelectionInlineOption InlineOption { get; private set; }
        public new ListSelectionItemTemplate Template => (ListSelectionItemTemplate) base.Template;
        public SelectableListRowCollection Rows { get; private set; }
        public bool MultiSelect => Template.MultiSelect;
        public string Prompt { get; private set; }
        public bool HandlesScanning => Template.HandlesBarcodesInternally;

        public override Task MergeFrom(InteractionItem predecessor)
        {
            // Unless the strategy discards changes, the previous selection is carried over by row
            // content rather than by index, since rows may have moved or vanished after a reload.
            if (predecessor is ListSelectionItem old && Template.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                // Unselect all
                var selectedRows = old.Rows.SelectedRows;
                // The new list's selection is cleared first, so only rows that were also selected
                // before end up selected.
                this.Rows.SelectedRows = Enumerable.Empty<SelectableListRow>();

                foreach (var row in selectedRows)
                {
                    // Find new row
                    var newRow = this.Rows.FirstOrDefault(r => IsSame(r, row));

                    // If still present, select it
                    if (newRow != null)
                    {
                        newRow.IsSelected = true;
                    }
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Rows count as the same when large, small and group text all match; style and index are
        /// ignored, and only the first such row in the new list is selected.
        /// </summary>
        private bool IsSame(SelectableListRow left, SelectableListRow right) =>
            left.LargeText == right.LargeText &&
            left.SmallText == right.SmallText &&
            left.GroupText == right.GroupText;

        /// <summary>
        /// Tries the template's barcode match fields in their order and stops at the first field
        /// with any matching row. For example, if the first field matches nothing and the second
        /// matches two rows, the result names the second field with those two rows. Without
        /// internal scanning, or when no field matches, the result is empty.
        /// </summary>
        public ListMatchResult MatchScannedValue(string scannedValue)
        {
            if (!HandlesScanning)
            {
                return ListMatchResult.None();
            }

            return
                Template.BarcodeMatchFields.Select(f =>
                            new
                            {
                                Field = f,
                                Rows = Rows.Where(r => r.MatchesBarcode(scannedValue, f))
                            })
                        .FirstOrDefault(x => x.Rows.Any())
                        .IfNotNull(x => new ListMatchResult(x.Field, x.Rows))
                        .IfNull(() => ListMatchResult.None());
        }

        /// <summary>
        /// Multi-select and allow-empty items always have output; otherwise at least one row must
        /// be selected.
        /// </summary>
        public override bool IsOutputAvailable => MultiSelect || this.AllowEmpty || this.Rows.SelectedIndices.Any();

        /// <summary>
        /// A hidden item is acceptable even with nothing selected.
        /// </summary>
        public override bool IsOutputAcceptable => this.IsOutputAvailable || this.Hidden;

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        protected override async Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // The rows' selected indices are used as record indices into this table.
            var source = await TrinketConvert.ConvertToTableTrinketAsync(await Template.Source.ResolveTrinket(trinkets));

            if (Template.MultiSelect)
            {
                // Multi-select returns all the selected records and skips the result
                // transformation.
                return await source.GetRecords(Rows.SelectedIndices);
            }

            var output = await GetRecordTrinket(source);

            // The transformation is evaluated in a space made from the selected record chained
            // with the outer trinkets.
            if (!TemplateString.IsNullOrEmpty(Template.ResultTransformationExpression))
            {
                return await
                    Template.ResultTransformationExpression.ResolveToTrinket(new RecordTrinketSpace(output).Chain(trinkets));
            }

            return output;
        }

        /// <summary>
        /// With a selection, only the first selected index is used. With none, an empty record is
        /// built from the table's row shape through a table variable named after the output
        /// variable.
        /// </summary>
        private async Task<RecordTrinket> GetRecordTrinket(TableTrinket source)
        {
            return Rows.SelectedRows.Any()
                    ? await source.GetRecord(Rows.SelectedIndices.First())
                    : (RecordTrinket) await ((TableVariable) await source.ToVariable(OutputVariableName)).ToRowVariable(null).ToEmptyTrinket();
        }

        /// <summary>
        /// InlineOption is stored as its enum name; the packed constructor parses it back with
        /// ToEnum.
        /// </summary>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedListSelectionItem
                   {
                       Prompt = this.Prompt,
                       Rows = Packer.Pack(this.Rows, packingContext),
                       AutoShow = this.AutoShow,
                       InlineOption = this.InlineOption.ToString(),
                       AllowEmpty = this.AllowEmpty
                   }.WithParent(base.Pack(packingContext));
        }

        public ListSelectionItem(PackedListSelectionItem packed, PackingContext context) : base(packed.Parent, context)
        {
            // Keeps this item on the context while its rows are unpacked; the Pop at the end must
            // match this Push.
            context.Push(this);

            Prompt = packed.Prompt;
            Rows = packed.Rows.Unpack<SelectableListRowCollection>(context);
            AutoShow = packed.AutoShow;
            // Data packed without the inline option or allow-empty reads them as the JSON form's
            // first version does: an automatic inline option, and allow-empty from Multiselect.
            InlineOption = packed.InlineOption != null ? ((string)packed.InlineOption).ToEnum<ListSelectionInlineOption>() : ListSelectionInlineOption.Automatic;
            // Must come after the Rows assignment, since the fallback reads Rows.Multiselect.
            AllowEmpty = packed.AllowEmpty?.Value ?? Rows.Multiselect;

            context.Pop<ListSelectionItem>();
        }

        internal ListSelectionItem(ListSelectionItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Rows = container.Rows;
            Prompt = container.Prompt;
            this.AutoShow = container.AutoShow;
            this.AllowEmpty = container.AllowEmpty;
            this.InlineOption = container.InlineOption;
        }
    }
}
