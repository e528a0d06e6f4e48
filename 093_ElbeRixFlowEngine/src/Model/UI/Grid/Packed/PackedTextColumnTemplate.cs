/*
 * Packed text column: its own default value on top of its input-column parent layer.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    public class PackedTextColumnTemplate : PackingContainer<PackedInputColumnTemplate>
    {
        public PackedString DefaultValue { get; set; }
    }
}
