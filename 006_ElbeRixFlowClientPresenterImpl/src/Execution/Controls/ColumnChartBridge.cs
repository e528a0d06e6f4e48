/*
 * Exposes a column chart item's display settings and data to the presenter. Optional texts become
 * maybes through ToMaybeIfNotEmpty. The template's size mode is translated into the presenter's
 * ChartSize. Each data series is copied into a new SerieDataCollection that keeps its legend, with
 * every point rebuilt from its key and value. Series builds new lists on each call, so later
 * changes to the returned lists do not touch the item.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ColumnChart;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class ColumnChartBridge : IColumnChartQuerist
    {
        private readonly ColumnChartItem _item;

        public ColumnChartBridge(ColumnChartItem item)
        {
            _item = item;
        }

        public IMaybe<string> Prompt()
        {
            return _item.Prompt.ToMaybeIfNotEmpty();
        }

        public bool ShowLabels()
        {
            return _item.ColumnChartItemTemplate.ShowLabels;
        }

        public bool ShowTooltip()
        {
            return _item.ColumnChartItemTemplate.ShowTooltip;
        }

        /// <summary>
        /// Small, Medium and Large map one to one. Any other value falls back to Medium.
        /// </summary>
        public ChartSize Size()
        {
            switch (_item.ColumnChartItemTemplate.ChartSize)
            {
                case ChartSizeMode.Small:
                    return ChartSize.Small;
                case ChartSizeMode.Medium:
                    return ChartSize.Medium;
                case ChartSizeMode.Large:
                    return ChartSize.Large;
                default:
                    return ChartSize.Medium;
            }
        }

        public bool ShowLegends()
        {
            return _item.ColumnChartItemTemplate.ShowLegends;
        }

        public IMaybe<string> XAxisLabel()
        {
            return _item.XAxisLabel.ToMaybeIfNotEmpty();
        }

        public IMaybe<string> YAxisLabel()
        {
            return _item.YAxisLabel.ToMaybeIfNotEmpty();
        }
        
        public IMaybe<string> Title()
        {
            return _item.Title.ToMaybeIfNotEmpty();
        }

        public List<SerieDataCollection> Series()
        {
            return _item.Series.Select(CreateCollection).ToList();
        }

        private SerieDataCollection CreateCollection(ChartDataSerieCollection collection)
        {
            return new SerieDataCollection(CreateCollectionSerie(collection.Serie).ToList(), collection.Legend);
        }

        /// <summary>
        /// Points keep their order, and the projection runs when ToList is called in
        /// CreateCollection.
        /// </summary>
        private IEnumerable<SerieDataItem> CreateCollectionSerie(List<ChartDataSerieDataItem> serie)
        {
            return serie.Select(d => new SerieDataItem(d.Key, d.Value));
        }
    }
}
