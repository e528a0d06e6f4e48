/*
 * Holds what every grid cell kind shares: the owning row and column, with title, header, added-row
 * and colour state read from them. Value handling is left to subclasses: merging, conversion to a
 * trinket, display text, taking a value from another cell, and visitor dispatch. CascadeUpdate is
 * protected so subclasses can run the row's cascade after a value change and optionally mark the
 * row dirty. GridCellExtensions provide type tests and casts for the concrete cell kinds.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public abstract class GridCell
    {
        private readonly GridRow row;
        private readonly GridColumn cellColumn;

        public abstract Task MergeFrom(GridCell predecessor);

        public abstract ValueTask<Trinket> ToTrinket(bool forOutput);
        public abstract bool IsReadOnly { get; }
        public abstract bool HasValue { get; }
        public abstract string DisplayText { get; }

        public abstract Task TakeValueFrom(GridCell gridCell);

        public abstract T Accept<T>(IGridCellVisitor<T> visitor);


        protected GridCell(GridRow row, GridColumn column)
        {
            this.row = row;
            cellColumn = column;
        }

        /// <summary>
        /// The row's cascade is awaited before BecomeDirty, so the dirty mark comes only after the
        /// cascade completes; with false, only the cascade runs.
        /// </summary>
        protected async Task CascadeUpdate(bool becomeDirty)
        {
            await row.CascadeUpdate(this);
            if (becomeDirty)
            {
                row.BecomeDirty();
            }

        }

        public bool IsHeader => row.IsHeader;

        public bool IsLastRow { get; set; }

        public int Size { get; set; }

        public string ColumnTitle => cellColumn.Title;
        public string CellColor { get; set; }
        /// <summary>
        /// True only when the owning row's state is Added.
        /// </summary>
        protected bool IsAddedRow => row.State == GridRowState.Added;

        public GridColumn Column => cellColumn;

        public GridRow Row => row;

        // Computed
        public ColumnStyle ColumnColorStyle => new ColumnStyle
        {
            IsSelected = row.IsSelected,
            IsHeader = IsHeader,
            Color = !string.IsNullOrWhiteSpace(CellColor) ? CellColor : row.Style,
            UseLightColor = string.IsNullOrWhiteSpace(CellColor)
        };


        /// <summary>
        /// Filled by ColumnColorStyle, which builds a new instance on every read. When CellColor is
        /// null, empty or whitespace, Color falls back to the row's Style and UseLightColor is
        /// true; when CellColor is set, it wins and UseLightColor is false.
        /// </summary>
        public class ColumnStyle
        {
            public bool IsSelected { get; set; }
            public bool IsHeader { get; set; }
            public string Color { get; set; }
            public bool UseLightColor { get; set; }
        }

    }

    /// <summary>
    /// Each As method is an as-cast and returns null when the cell is another kind, so test with
    /// the matching Is method or check for null before use.
    /// </summary>
    public static class GridCellExtensions
    {
        public static bool IsText(this GridCell cell)
        {
            return cell is TextCell;
        }

        public static TextCell AsText(this GridCell cell)
        {
            return cell as TextCell;
        }

        public static bool IsNumeric(this GridCell cell)
        {
            return cell is NumericCell;
        }

        public static NumericCell AsNumeric(this GridCell cell)
        {
            return cell as NumericCell;
        }

        public static bool IsCheck(this GridCell cell)
        {
            return cell is CheckboxCell;
        }

        public static CheckboxCell AsCheck(this GridCell cell)
        {
            return cell as CheckboxCell;
        }

        public static bool IsValueList(this GridCell cell)
        {
            return cell is ValueListCell;
        }

        public static ValueListCell AsValueList(this GridCell cell)
        {
            return cell as ValueListCell;
        }

        public static bool IsComputed(this GridCell cell)
        {
            return cell is ComputedCell;
        }

        public static ComputedCell AsComputed(this GridCell cell)
        {
            return cell as ComputedCell;
        }

    }
}
