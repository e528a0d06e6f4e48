/*
 * Holds a column chart item's prompt, title and the labels for the X and Y axes, plus its parent
 * interaction container. All properties are get-only and fixed at construction.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class ColumnChartItemContainer
    {
        public ColumnChartItemContainer(string prompt, string title, string xAxisLabel, string yAxisLabel, InteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Title = title;
            this.XAxisLabel = xAxisLabel;
            this.YAxisLabel = yAxisLabel;
            this.Parent = parent;
        }

        public string Prompt { get; }

        public string Title { get; }

        public string XAxisLabel { get; }

        public string YAxisLabel { get; }

        public InteractionItemContainer Parent { get; }
    }
}
