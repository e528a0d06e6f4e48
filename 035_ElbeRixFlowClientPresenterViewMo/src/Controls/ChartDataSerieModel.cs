/*
 * Wraps a series data collection for chart binding, exposing its legend and a per-series tooltip
 * flag.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class ChartDataSerieModel
    {
        private readonly SerieDataCollection _collection;

        public ChartDataSerieModel(SerieDataCollection collection, bool showToolTip)
        {
            _collection = collection;
            ShowTooltip = showToolTip;
        }

        public string Legend => _collection.Legend;

        public bool ShowTooltip { get; }

        /// <summary>
        /// Every read builds a fresh list of item models from the collection's key-value pairs.
        /// </summary>
        public List<ChartDataItemModel> Serie => _collection.Serie.Select(s => new ChartDataItemModel(s.Key, s.Value)).ToList();
    }
}
