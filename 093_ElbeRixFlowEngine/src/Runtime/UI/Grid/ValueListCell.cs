/*
 * Cell of a value list column that holds the current selection among the entries of its value
 * list, which may be absent. The selection is kept as an entry but is compared and transferred by
 * key, so copying from a predecessor or swapping in a new list keeps the same key when the list
 * still contains it. Every selection change goes through SetSelectedEntryOrNull, which runs the
 * base class's cascade update. ToTrinket turns the selection into either the whole record or the
 * key computed from it.
 */
using System.Threading.Tasks;
using System.Linq;

using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class ValueListCell : GridCell
    {
        private ValueListEntry selection;

        internal ValueListCell(ValueList valueListOrNull, string selectedValueOrNull, GridRow row, GridColumn column)
            : base(row, column)
        {
            ValueListOrNull = valueListOrNull;
            // An unknown or null key falls back to the first entry; e.g. with keys "0", "1", "2"
            // and source "7", entry "0" is selected. Without a list the selection is null.
            selection = ValueListOrNull?.EntryForKeyOrNull(selectedValueOrNull)
                        ?? ValueListOrNull?.FirstOrDefault();
        }

        /// <summary>
        /// Returns false when there is no list or the list is empty.
        /// </summary>
        public async Task<bool> TrySelectFirstItem()
        {
            await SetSelectedEntryOrNull(ValueListOrNull?.FirstOrDefault());
            return SelectedEntryOrNull != null;
        }

        public override async Task MergeFrom(GridCell predecessor)
        {
            if (ColumnTemplate.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                await TakeValueFrom(predecessor);
            }
        }

        public override async Task TakeValueFrom(GridCell gridCell)
        {
            if (gridCell is ValueListCell valueCell)
            {
                // Acts only when the keys differ. If the predecessor's key is not in this cell's
                // list, the selection becomes null, so the first item is chosen instead.
                if (valueCell.SelectedEntryKeyOrNull != SelectedEntryKeyOrNull)
                {
                    await SetSelectedEntryKeyOrNull(valueCell.SelectedEntryKeyOrNull);
                    if (SelectedEntryKeyOrNull == null)
                    {
                        await TrySelectFirstItem();
                    }
                }
            }
        }

        public override T Accept<T>(IGridCellVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool IsReadOnly => !IsEditable;

        public ValueList ValueListOrNull { get; private set; }

        public ValueListEntry SelectedEntryOrNull => selection;

        public string SelectedEntryKeyOrNull => SelectedEntryOrNull?.Key;

        public Task SetSelectedEntryOrNull(ValueListEntry value)
        {
            selection = value;
            return CascadeUpdate(true);
        }

        public Task SetSelectedEntryKeyOrNull(string value)
        {
            return SetSelectedEntryOrNull(ValueListOrNull?.EntryForKeyOrNull(value));
        }

        internal Task Update(ValueList newValueList)
        {
            // The key is read before the list is replaced, so the same key is then looked up in
            // the new list. If the key is missing, the selection becomes null, with no first-item
            // fallback. Passing null clears both list and selection.
            var selectedValueOrNull = SelectedEntryOrNull?.Key;
            ValueListOrNull = newValueList;
            return SetSelectedEntryKeyOrNull(selectedValueOrNull);
        }

        public override bool HasValue => SelectedEntryOrNull != null;

        private ValueListColumn ValueListColumn => (ValueListColumn) Column;

        public override string DisplayText => SelectedEntryOrNull == null ? string.Empty : SelectedEntryOrNull.DisplayText;

        private Model.UI.Grid.ValueListColumnTemplate ColumnTemplate => (Model.UI.Grid.ValueListColumnTemplate) Column.Template;

        /// <summary>
        /// Equivalent to: editable unless the template is editable-for-new, in which case only on
        /// added rows.
        /// </summary>
        public bool IsEditable => !ColumnTemplate.EditableForNew || (ColumnTemplate.EditableForNew && IsAddedRow);

        public override async ValueTask<Trinket> ToTrinket(bool forOutput)
        {
            // Without a selection, a key-selecting column yields an empty string; otherwise the
            // result is the list's empty record, or RecordTrinket.Empty when there is no list.
            if (!HasValue)
            {
                if (this.ValueListColumn.ValueListColumnTemplate.SelectKey)
                    return StringTrinket.Empty;
                else
                    return ValueListOrNull?.EmptyRecord ?? RecordTrinket.Empty;
            }
            else
            {
                // Entry values are treated as records here; with SelectKey, the template's key
                // expression is evaluated against that record instead of returning the record
                // itself.
                var record = (RecordTrinket) SelectedEntryOrNull.Value;
                if (this.ValueListColumn.ValueListColumnTemplate.SelectKey)
                    return await this.ValueListColumn.ValueListColumnTemplate.KeyExpressionOrNull
                        .ResolveToTrinket(new RecordTrinketSpace(record));
                else
                    return record;
            }
        }
    }
}
