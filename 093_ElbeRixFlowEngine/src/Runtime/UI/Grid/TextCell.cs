/*
 * Holds the string value of one cell in a text column and decides, from the column template and
 * whether the row was added, if the cell can be edited. When rows are merged on reload it copies
 * the value from a predecessor cell. Every value change goes through SetValue, which then runs the
 * base class's cascade update.
 */
using System.Threading.Tasks;

using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class TextCell : GridCell
    {
        private string value;

        public TextCell(string value, GridRow row, GridColumn column)
            : base(row, column)
        {
            this.value = value;
        }

        public override T Accept<T>(IGridCellVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override bool IsReadOnly => !IsEditable;

        public string Value => value;

        public Task SetValue(string v)
        {
            // The field is assigned before CascadeUpdate runs, so the update sees the new text.
            value = v;
            return CascadeUpdate(true);
        }

        public override async Task MergeFrom(GridCell predecessor)
        {
            // With DiscardChanges the reloaded value is kept and the predecessor's value is
            // dropped.
            if (ColumnTemplate.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                await TakeValueFrom(predecessor);
            }
        }

        public override async Task TakeValueFrom(GridCell gridCell)
        {
            // Copies only from another TextCell, and only when the text differs, so an unchanged
            // value triggers no cascade.
            if (gridCell is TextCell textCell && Value != textCell.Value)
            {
                await SetValue(textCell.Value);
            }
        }

        public TextColumn TextColumn => (TextColumn) Column;

        private Model.UI.Grid.TextColumnTemplate ColumnTemplate => (Model.UI.Grid.TextColumnTemplate) Column.Template;

        public bool IsEditable => ColumnTemplate.IsEditable || (ColumnTemplate.EditableForNew && IsAddedRow);

        /// <summary>
        /// A read-only cell always counts as having a value; an editable one needs non-empty text.
        /// </summary>
        public override bool HasValue => !IsEditable || !string.IsNullOrEmpty(value);

        public override string DisplayText => value;

        /// <summary>
        /// A null value is emitted as an empty string trinket.
        /// </summary>
        public override ValueTask<Trinket> ToTrinket(bool forOutput) => new ValueTask<Trinket>(StringTrinket.Create(Value ?? string.Empty));
    }
}
