/*
 * Produces the plain display string for a grid cell by visiting it. Text and computed cells turn
 * each pipe into a line break, and numeric and value-list cells show their DisplayText unchanged.
 * Checkboxes show a check mark when set and a dash otherwise.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    class GridDisplayValueMapper : IGridCellVisitor<string>
    {
        public string Visit(TextCell cell)
        {
            return cell.DisplayText.Replace("|", Environment.NewLine);
        }

        public string Visit(NumericCell cell)
        {
            return cell.DisplayText;
        }

        public string Visit(ValueListCell cell)
        {
            return cell.DisplayText;
        }

        public string Visit(CheckboxCell cell)
        {
            return cell.Value ? "✓" : "-";
        }

        public string Visit(ComputedCell cell)
        {
            return cell.DisplayText.Replace("|", Environment.NewLine);
        }
    }
}
