/*
 * Backs read-only grid cells. The title is fixed when the bridge is built, while the text comes
 * from a delegate called on each Text() request, so it reflects the cell as it is at that moment.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class GridStaticCellBridge : CellBridge, IGridStaticCellQuerist
    {
        private readonly string _title;
        private readonly Func<string> _getText;

        public GridStaticCellBridge(GridCell cell, string title, Func<string> getText, Func<Task> valueUpdateAction) : base(valueUpdateAction, new ExceptionCatcher(), cell)
        {
            _title = title;
            _getText = getText;
        }

        public string Title()
        {
            return _title;
        }

        public string Text()
        {
            return _getText();
        }
    }
}
