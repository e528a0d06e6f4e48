/*
 * Carries the output name and title read from JSON for a computed column, copied from a plain
 * GridColumnContainer.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers
{
    /// <summary>
    /// Container for type converter
    /// </summary>
    public class ComputedColumnContainer : GridColumnContainer
    {
        public ComputedColumnContainer(GridColumnContainer parent) : base(parent.OutputName, parent.Title)
        {
        }
    }
}
