/*
 * Fills a column chart control with its prompt and title, and puts an empty string where either is
 * absent. It lists each series as a line of text made from its ToString, below the title.
 */
using Android.Content;
using Android.Util;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.ColumnChart;

/// <summary>
/// A column chart: its prompt, title and one row per series (the stand-in draws no chart).
/// </summary>
public class ColumnChartView : ControlBase, IColumnChartView
{
    private IColumnChartPresenter _presenter = null!;

    public ColumnChartView(Context context, IAttributeSet attrs) : base(context, attrs) { }

    protected override IControlPresenter ControlPresenter => _presenter;

    public void Inject(IColumnChartPresenter presenter)
    {
        _presenter = presenter;
        _presenter.OnInitialize.Start();
    }

    public void Initialize(IMaybe<string> prompt, bool showLabels, bool showTooltip, List<SerieDataCollection> series,
        bool showLegends, IMaybe<string> title, IMaybe<string> xAxisLabel, IMaybe<string> yAxisLabel, ChartSize size)
    {
        this.TextView(Resource.Id.columnChartPrompt).Text = prompt.Otherwise(string.Empty);
        this.TextView(Resource.Id.columnChartTitle).Text = title.Otherwise(string.Empty);
        var list = this.LinearLayout(Resource.Id.columnChartSeries);
        // Clearing first stops series from an earlier Initialize from piling up. An empty series
        // list leaves the list with no rows.
        list.RemoveAllViews();
        foreach (var serie in series)
        {
            // Each row is a plain TextView built on this control's Context, added in the order of
            // the series list.
            list.AddView(new TextView(Context) { Text = serie.ToString() });
        }
    }
}
