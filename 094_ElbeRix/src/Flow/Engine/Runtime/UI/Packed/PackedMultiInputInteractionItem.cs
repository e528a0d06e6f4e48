/*
 * Declares a packed interaction item that adds no members to its PackingContainer base.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedMultiInputInteractionItem : PackingContainer<PackedInteractionItem>
    {
    }
}
