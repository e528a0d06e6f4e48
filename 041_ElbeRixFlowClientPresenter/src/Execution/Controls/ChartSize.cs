/*
 * Three chart sizes with implicit values 0, 1 and 2, from Small to Large.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public enum ChartSize
    {
         Small,
         Medium,
         Large
    }
}
