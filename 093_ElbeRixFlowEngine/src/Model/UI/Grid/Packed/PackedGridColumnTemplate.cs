/*
 * Base packed layer that the other packed column templates name as a parent. Title and CellColor
 * hold nested packed containers, and the rest are packed strings and booleans.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    public class PackedGridColumnTemplate : PackingContainer
    {
        public PackedString Identity { get; set; }
        public PackedString OutputName { get; set; }
        public PackingContainer Title { get; set; }
        public PackedString Size { get; set; }
        public PackingContainer CellColor { get; set; }
        public PackedBoolean IsVisible { get; set; }
        public PackedBoolean IsEditable { get; set; }
        public PackedString SizeMode { get; set; }
    }
}
