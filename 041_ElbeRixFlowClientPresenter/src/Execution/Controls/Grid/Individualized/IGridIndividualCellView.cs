/*
 * View contract for one grid cell: Initialize takes the cell text, IMaybe-wrapped cell and row
 * colours, and a ColumnTextMode for how the text fits.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;


namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{

    public interface IGridIndividualCellView
    {
        void Initialize(string value, IMaybe<ColorCode> cellColor, IMaybe<ColorCode> rowColor, ColumnTextMode columnTextMode);
    }
}
