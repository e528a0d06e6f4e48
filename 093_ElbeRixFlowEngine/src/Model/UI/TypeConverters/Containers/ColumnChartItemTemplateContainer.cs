/*
 * Carries every setting of a column chart item. These are a localized prompt, title and axis
 * labels, flags for labels, tooltip and legends, a ChartSizeMode, the VariableUsage that supplies
 * the data, the category column name, the data series templates and the parent interaction
 * container. The properties are get-only, so the constructor is the only place these values are
 * set, and it applies no checks or defaults.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class ColumnChartItemTemplateContainer
    {
        public ColumnChartItemTemplateContainer(
            LocalizedTemplateString prompt,
            bool showLabels,
            bool showTooltip,
            ChartSizeMode chartSize,
            VariableUsage source,
            string categoryColumn,
            bool showLegends,
            LocalizedTemplateString xAxisLabel,
            LocalizedTemplateString yAxisLabel,
            LocalizedTemplateString title,
            IEnumerable<ChartDataSerieTemplate> series,
            InteractionItemTemplateContainer parent
        )
        {
            Prompt = prompt;
            ShowLabels = showLabels;
            ShowTooltip = showTooltip;
            ChartSize = chartSize;
            Source = source;
            CategoryColumn = categoryColumn;
            ShowLegends = showLegends;
            XAxisLabel = xAxisLabel;
            YAxisLabel = yAxisLabel;
            Title = title;
            Series = series;
            Parent = parent;
        }

        public LocalizedTemplateString Prompt { get; }
        public bool ShowLabels { get; }
        public bool ShowTooltip { get; }
        public ChartSizeMode ChartSize { get; }
        public VariableUsage Source { get; }
        public string CategoryColumn { get; }
        public bool ShowLegends { get; }
        public LocalizedTemplateString XAxisLabel { get; }
        public LocalizedTemplateString YAxisLabel { get; }
        public LocalizedTemplateString Title { get; }
        /// <summary>
        /// The series templates are held by reference, so the sequence is enumerated afresh each
        /// time a caller walks it.
        /// </summary>
        public IEnumerable<ChartDataSerieTemplate> Series { get; }
        public InteractionItemTemplateContainer Parent { get; }
    }
}
