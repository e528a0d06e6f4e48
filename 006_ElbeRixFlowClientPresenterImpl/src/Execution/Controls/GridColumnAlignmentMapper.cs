/*
 * Chooses text alignment for each column kind by visiting the column: numeric columns align right,
 * checkbox columns centre, and text, value-list and computed columns align left.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    class GridColumnAlignmentMapper : IGridColumnVisitor<TextAlignment>
    {
        public TextAlignment Visit(TextColumn textColumn)
        {
            return TextAlignment.Left;
        }

        public TextAlignment Visit(NumericColumn numericColumn)
        {
            return TextAlignment.Right;
        }

        public TextAlignment Visit(ValueListColumn valueListColumn)
        {
            return TextAlignment.Left;
        }
        
        public TextAlignment Visit(CheckboxColumn checkboxColumn)
        {
            return TextAlignment.Center;
        }

        public TextAlignment Visit(ComputedColumn computedColumn)
        {
            return TextAlignment.Left;
        }
    }
}
