/*
 * Grid cell holding an optional decimal for a numeric column. SetValue stores the new value and
 * then calls the base CascadeUpdate. Editability, display formatting and output all come from the
 * column's NumericColumnTemplate.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class NumericCell : GridCell
    {
        private decimal? value;

        public NumericCell(GridRow row, GridColumn column, decimal? value) : base(row, column)
        {
            this.value = value;
        }

        public decimal? Value => value;

        public Task SetValue(decimal? v)
        {
            value = v;
            return CascadeUpdate(true);
        }

        /// <summary>
        /// With DiscardChanges the reloaded value stays; any other strategy copies the
        /// predecessor's value.
        /// </summary>
        public override async Task MergeFrom(GridCell predecessor)
        {
            if (ColumnTemplate.ReloadMergeStrategy != ReloadMergeStrategy.DiscardChanges)
            {
                await TakeValueFrom(predecessor);
            }
        }

        /// <summary>
        /// Copies only from another numeric cell, and only when the value differs, so an equal
        /// value starts no cascade.
        /// </summary>
        public override async Task TakeValueFrom(GridCell gridCell)
        {
            if (gridCell is NumericCell numeric)
            {
                if (this.Value != numeric.Value)
                {
                    await SetValue(numeric.Value);
                }
            }
        }

        public override T Accept<T>(IGridCellVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Null shows as an empty string. Otherwise the decimal is formatted with the column's
        /// format in the current culture; for example, 3.5 with format "0.00" shows as 3.50, with
        /// the decimal separator set by the culture.
        /// </summary>
        public string DisplayValue => Value == null ? "" :
            HasDisplayFormat ? Value.Value.ToString(DisplayFormat) : Value.Value.ToString();

        public override bool IsReadOnly => !IsEditable;

        public override bool HasValue => Value.HasValue;

        public override string DisplayText => DisplayValue;

        /// <summary>
        /// Editable whenever the template allows it. Otherwise it is editable only when
        /// EditableForNew is set and IsAddedRow holds.
        /// </summary>
        public bool IsEditable => ColumnTemplate.IsEditable || (ColumnTemplate.EditableForNew && IsAddedRow);

        private NumericColumnTemplate ColumnTemplate => (NumericColumnTemplate)Column.Template;

        public override ValueTask<Trinket> ToTrinket(bool forOutput)
        {
            return new ValueTask<Trinket>(NumericTrinket.Create(Value));
        }

        private string DisplayFormat => ((NumericColumnTemplate)Column.Template).DisplayFormat;
        public bool HasDisplayFormat => !string.IsNullOrEmpty(DisplayFormat);
    }
}
