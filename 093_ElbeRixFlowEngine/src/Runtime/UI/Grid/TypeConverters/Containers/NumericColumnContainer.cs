/*
 * Carries the output name and title read from JSON for a numeric column, copied from a plain
 * GridColumnContainer.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers
{
    /// <summary>
    /// Container for type converter
    /// </summary>
    public class NumericColumnContainer : GridColumnContainer
    {
        public NumericColumnContainer(GridColumnContainer parent) : base(parent.OutputName, parent.Title)
        {
        }
    }
}
