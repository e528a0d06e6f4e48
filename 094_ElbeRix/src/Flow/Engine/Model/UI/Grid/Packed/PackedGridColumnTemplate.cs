/*
 * Packed form of the settings shared by all grid columns, with enums stored as names, booleans as
 * packed booleans, and title and cell color as nested containers.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    using ElbeRix.Framework.Serialization;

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
