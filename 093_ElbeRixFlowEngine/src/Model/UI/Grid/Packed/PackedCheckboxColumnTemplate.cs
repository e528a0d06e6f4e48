/*
 * Packed checkbox column; all of its data lives in the PackedInputColumnTemplate parent layer.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    public class PackedCheckboxColumnTemplate : PackingContainer<PackedInputColumnTemplate>
    {
    }
}
