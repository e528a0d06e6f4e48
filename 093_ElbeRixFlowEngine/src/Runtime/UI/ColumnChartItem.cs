/*
 * Holds a column chart's labels and data series for display. Restoring from a container takes two
 * steps: the private constructor copies the labels, then Create rebuilds Series from the template.
 * Create uses the context's trinket space, or an empty space when the context has none. Merging
 * does nothing and the chart yields no treasures.
 */
using Newtonsoft.Json;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ColumnChartItem : InteractionItem, ITypeConvertable
    {
        public ColumnChartItem(ColumnChartItemTemplate template, string prompt, string xAxisLabel, string yAxisLabel, string title, List<ChartDataSerieCollection> series, bool hidden)
            : base(template, hidden)
        {
            Prompt = prompt;
            XAxisLabel = xAxisLabel;
            YAxisLabel = yAxisLabel;
            Title = title;
            Series = series;
        }

        public ColumnChartItemTemplate ColumnChartItemTemplate => (ColumnChartItemTemplate)Template;
        public string Prompt { get; }
        public string XAxisLabel { get; }
        public string YAxisLabel { get; }
        public string Title { get; }
        public List<ChartDataSerieCollection> Series { get; private set; }

        /// <summary>
        /// A reloaded chart keeps its own newly computed series and takes nothing from the
        /// predecessor.
        /// </summary>
        public override Task MergeFrom(InteractionItem predecessor)
        {
            return Task.CompletedTask;
        }

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures() => AsyncEnumerable.Empty<Treasure>();

        /// <summary>
        /// A constructor cannot await, so containers are restored through this method. Series stays
        /// unset until the template has computed it from the trinket space found in the context.
        /// </summary>
        public static async Task<ColumnChartItem> Create(ColumnChartItemContainer container, PackingContext context)
        {
            var item = new ColumnChartItem(container, context);
            item.Series = await item.ColumnChartItemTemplate.CreateDataSeries(context.TryPeek<ITrinketSpace>(EmptyTrinketSpace.Instance));

            return item;
        }

        private ColumnChartItem(ColumnChartItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            XAxisLabel = container.XAxisLabel;
            YAxisLabel = container.YAxisLabel;
            Title = container.Title;
        }
    }
}
