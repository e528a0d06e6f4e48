/*
 * Grid cell holding a boolean. Setting Value stores it and calls CascadeUpdate(true), while
 * ToTrinket exports it as a BooleanTrinket whether or not forOutput is set.
 */
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class CheckboxCell : GridCell
    {
        private bool value;

        public CheckboxCell(GridRow row, bool value) : base(row)
        {
            this.value = value;
        }

        public override bool IsReadOnly => !IsEditable;

        /// <summary>
        /// Editable when the column template allows editing, or when it allows editing only for new
        /// rows and this row was added.
        /// </summary>
        public bool IsEditable => ((CheckboxColumnTemplate)Column.Template).IsEditable || (((CheckboxColumnTemplate)Column.Template).EditableForNew && IsAddedRow);

        public bool Value
        {
            get { return value; }
            set
            {
                this.value = value;
                CascadeUpdate(true);
            }
        }

        internal override Trinket ToTrinket(bool forOutput)
        {
            return BooleanTrinket.Get(value);
        }

        public override bool HasValue => true;

        public override string DisplayText => value.ToString();
    }
}
