/*
 * Packed numeric column: a display format on top of its input-column parent layer.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    public class PackedNumericColumnTemplate : PackingContainer<PackedInputColumnTemplate>
    {
        public PackedString DisplayFormat { get; set; }
    }
}
