/*
 * Holds the display settings and data series of a column chart. The presenter is used only in the
 * constructor, to enrol this view and start initialization. Initialize receives all chart options
 * at once and stores them without raising change notifications.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class ColumnChartViewModel : ControlViewModel, IColumnChartView
    {
        /// <summary>
        /// Set only by Initialize; the list is kept as passed, not copied.
        /// </summary>
        private List<SerieDataCollection> _series;

        public ColumnChartViewModel(IColumnChartPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public IMaybe<string> Prompt { get; private set; }

        public IMaybe<string> Title { get; private set; }

        public IMaybe<string> XAxisLabel { get; private set; }

        public IMaybe<string> YAxisLabel { get; private set; }

        public bool ShowLegends { get; private set; }

        public bool ShowLabels { get; private set; }

        public bool ShowTooltip { get; private set; }

        public ChartSize Size { get; private set; }

        /// <summary>
        /// Each read wraps the stored collections in new ChartDataSerieModel objects and passes the
        /// current ShowTooltip to every series, so the tooltip setting applies chart-wide.
        /// </summary>
        public List<ChartDataSerieModel> Series => _series.Select(s => new ChartDataSerieModel(s, ShowTooltip)).ToList();

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// As an explicit interface implementation, this is reachable only through
        /// IColumnChartView.
        /// </summary>
        void IColumnChartView.Initialize(IMaybe<string> prompt, bool showLabels, bool showTooltip, List<SerieDataCollection> series, bool showLegends, IMaybe<string> title, IMaybe<string> xAxisLabel, IMaybe<string> yAxisLabel, ChartSize size)
        {
            Prompt = prompt;
            Title = title;
            XAxisLabel = xAxisLabel;
            YAxisLabel = yAxisLabel;
            ShowLabels = showLabels;
            ShowTooltip = showTooltip;
            ShowLegends = showLegends;
            Size = size;
            _series = series;
        }
    }
}
