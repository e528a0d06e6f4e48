/*
 * This packed sub-task template declares no members of its own; its type argument is
 * PackedOutputSubTaskTemplate.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedItemCreationSubTaskTemplate : PackingContainer<PackedOutputSubTaskTemplate>
    {
    }
}
