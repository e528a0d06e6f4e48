/*
 * View contract for one grid column header; Initialize takes the header text and the column's
 * current GridColumnSortMode.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Individualized
{

    public interface IGridIndividualColumnView
    {
        void Initialize(string value, GridColumnSortMode gridSortingMode);
    }
}
