/*
 * Grid cell that holds a boolean and reads its editability and reload behaviour from its column's
 * CheckboxColumnTemplate. A reload merge copies the predecessor's value through SetValue unless
 * the template discards changes. SetValue stores the value before it calls CascadeUpdate(true).
 * The cell always reports a value, and converts to a boolean trinket or to bool text.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class CheckboxCell : GridCell
    {
        public CheckboxCell(GridRow row, GridColumn column, bool value)
            : base(row, column)
        {
            this.value = value;
        }

		public override async Task MergeFrom(GridCell predecessor)
		{
			// With DiscardChanges the predecessor is ignored and the cell keeps the value it was
			// constructed with.
			if (ColumnTemplate.ReloadMergeStrategy != ElbeRix.Flow.Engine.Model.UI.ReloadMergeStrategy.DiscardChanges)
			{
				await TakeValueFrom(predecessor);
			}
		}

		public override async Task TakeValueFrom(GridCell gridCell)
		{
			// A predecessor of another cell type casts to null, so nothing is copied.
			var checkBoxCell = gridCell as CheckboxCell;

			if (checkBoxCell != null)
			{
				// Equal values skip SetValue, so no CascadeUpdate runs when nothing changed.
				if (Value != checkBoxCell.Value)
				{
					await SetValue(checkBoxCell.Value);
				}
			}
		}

		public override bool IsReadOnly
		{
			get { return !IsEditable; }
		}

		public override T Accept<T>(IGridCellVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		public bool IsEditable
		{
			get
			{
				// General editability wins; otherwise only an added row is editable, and only when
				// EditableForNew is set.
				return ColumnTemplate.IsEditable || (ColumnTemplate.EditableForNew && IsAddedRow);
			}
		}

		private CheckboxColumnTemplate ColumnTemplate
		{
			get
			{
				// Unchecked cast: a column whose template has another type throws
				// InvalidCastException here.
				return (CheckboxColumnTemplate)Column.Template;
			}
		}

		private bool value;

		public bool Value
		{
			get
			{
				return value;
			}
		}

		public Task SetValue(bool v)
		{
			value = v;
			return CascadeUpdate(true);
		}

		public override ValueTask<Trinket> ToTrinket(bool forOutput)
		{
			return new ValueTask<Trinket>(BooleanTrinket.Get(value));
		}

		public override bool HasValue
		{
			get
			{
				return true;
			}
		}

		public override string DisplayText
		{
			get
			{
				// bool text, "True" or "False".
				return value.ToString();
			}
		}
    }
}
