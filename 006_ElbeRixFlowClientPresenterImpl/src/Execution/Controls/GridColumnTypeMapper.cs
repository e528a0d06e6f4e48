/*
 * Maps each engine column kind one-to-one onto the presenter's GridColumnType by visiting the
 * column; no column data is read, so the column's runtime type alone picks the result.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    class GridColumnTypeMapper : IGridColumnVisitor<GridColumnType>
    {
        public GridColumnType Visit(TextColumn textColumn)
        {
            return GridColumnType.Text;
        }

        public GridColumnType Visit(NumericColumn numericColumn)
        {
            return GridColumnType.Numeric;
        }

        public GridColumnType Visit(ValueListColumn valueListColumn)
        {
            return GridColumnType.ValueList;
        }

        public GridColumnType Visit(CheckboxColumn checkboxColumn)
        {
            return GridColumnType.Checkbox;
        }

        public GridColumnType Visit(ComputedColumn computedColumn)
        {
            return GridColumnType.Computed;
        }
    }
}
