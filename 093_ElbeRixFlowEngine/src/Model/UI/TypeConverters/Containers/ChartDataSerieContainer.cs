/*
 * Pairs a chart series' value column name with an active flag, both fixed at construction.
 */
namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class ChartDataSerieContainer
    {
        public ChartDataSerieContainer(string valueColumn, bool active)
        {
            ValueColumn = valueColumn;
            Active = active;
        }

        public string ValueColumn { get; }

        public bool Active { get; }
    }
}
