/*
 * Holds a grid column's output name and title as read from JSON. The column-specific containers
 * copy both values from an instance of this type.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers
{
    /// <summary>
    /// Container for type converter
    /// </summary>
    public class GridColumnContainer
    {
        public GridColumnContainer(string outputName, string title)
        {
            OutputName = outputName;
            Title = title;
        }

        public string OutputName { get; private set; }
        public string Title { get; private set; }
    }
}
