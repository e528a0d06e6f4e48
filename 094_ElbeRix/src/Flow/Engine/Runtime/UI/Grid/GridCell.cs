using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	/// <summary>
	/// Represents a cell in a grid.
	/// </summary>
	public abstract class GridCell
	{
		#region Public Data

		/// <summary>
		/// The owning row; most cell members read through it and need it set.
		/// </summary>
		public GridRow Row;

		/// <summary>
		/// Creates a new <see cref="GridCell"/> with an owning <see cref="GridRow"/>.
		/// </summary>
		/// <param name="row">The <see cref="GridRow"/> that owns this <see cref="GridCell"/>.</param>
		internal GridCell(GridRow row)
		{
			Row = row;
		}

		/// <summary>
		/// Gets whether or not this cell should be editable
		/// </summary>
		public abstract bool IsReadOnly { get; }

		/// <summary>
		/// Gets whether or not this cell has a value
		/// </summary>
		public abstract bool HasValue { get; }

		/// <summary>
		/// Gets the text for display
		/// </summary>
		public abstract string DisplayText { get; }

        internal abstract Trinket ToTrinket(bool forOutput);

        #endregion

		/// <summary>
		/// Updates the GridRow and cascades the update to other cells in the row
		/// </summary>
		/// <param name="becomeDirty">Whether or not to make this cell dirty</param>
		protected void CascadeUpdate(bool becomeDirty)
		{
			// Other cells in the row are updated before the row is marked dirty.
			Row.CascadeUpdate(this);
			if (becomeDirty)
				Row.BecomeDirty();
		}

		#region Convenience Properties

		/// <summary>
		/// Gets whether or not the Row this cell is attached to is a header Row
		/// </summary>
		public bool IsHeader => Row.IsHeader;

	    /// <summary>
		/// Gets or sets whether or not the Row this cell is attached to is the last row
		/// </summary>
        public bool IsLastRow { get; set; }

	    /// <summary>
		/// Gets whether or not the Row this cell resides on is currently the last visible row.
		/// </summary>
		public bool IsLastVisibleCellRow
		{
			get
			{
				var isLastVisibleCellRow = true;

				// A row with no visible cells counts every cell as its last visible one.
				if (Row.VisibleCells.Any())
					isLastVisibleCellRow = Row.VisibleCells.ToList().Last() == this;

				return isLastVisibleCellRow;
			}
		}

        /// <summary>
        /// The size this cell should render
        /// </summary>
        public int Size { get; set; }

		/// <summary>
		/// Resolved through the row on each access.
		/// </summary>
		public string ColumnTitle => Column.Title;

		/// <summary>
		/// The preferred color of this cell if any
		/// </summary>
		public string CellColor { get; set; }

		/// <summary>
		/// 	Defines the background colour of this cell to be rendered in a ListView
		/// </summary>
		public ColumnStyle ColumnColorStyle => new ColumnStyle
		{
			IsSelected = Row.IsSelected,
			IsHeader = IsHeader,
			Color = !CellColor.IsNullOrWhiteSpace() ? CellColor : Row.Style,
			UseLightColor = CellColor.IsNullOrWhiteSpace()
		};

		/// <summary>
		/// Unlike ColumnColorStyle, this never falls back to the row style, so Color may be null or
		/// empty.
		/// </summary>
		public ColumnStyle ColumnHorizontalColorStyle => new ColumnStyle
		{
			IsSelected = Row.IsSelected,
			IsHeader = IsHeader,
			Color = CellColor,
			UseLightColor = false,
		};

		/// <summary>
		/// Returns true if the row this cell is attached to was added
		/// </summary>
		protected bool IsAddedRow => Row.State == GridRowState.Added;

		/// <summary>
		/// Returns the GridColumn that this row has at index Ordinal
		/// </summary>
		public GridColumn Column => Row.GetColumn(this);

		#endregion

		public class ColumnStyle
		{
			/// <summary>
			/// Whether or not the row is currently selected
			/// </summary>
			public bool IsSelected { get; set; }

			/// <summary>
			/// Whether or not the row is a header row
			/// </summary>
			public bool IsHeader { get; set; }

			/// <summary>
			/// The color to use in the render
			/// </summary>
			public string Color { get; set; }

			/// <summary>
			/// Whether or not the color should be a light color
			/// </summary>
			public bool UseLightColor { get; set; }
		}
	}
}
