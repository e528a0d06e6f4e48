/*
 * Adds no fields; PackedSubTaskListItem builds on it.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedMultiInputInteractionItem : PackingContainer<PackedInteractionItem>
    {
    }
}
