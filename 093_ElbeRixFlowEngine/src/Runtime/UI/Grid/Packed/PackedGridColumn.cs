/*
 * Holds a grid column's output name and title as packed strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid.Packed
{
    /// <summary>
    /// Container for type converter
    /// </summary>
    public class PackedGridColumn : PackingContainer
    {
        public PackedString OutputName { get; set; }
        public PackedString Title { get; set; }
    }
}
