/*
 * Adds no fields; it serves as the type argument that the packed input items build on.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedInputInteractionItem : PackingContainer<PackedInteractionItem>
    {
    }
}
