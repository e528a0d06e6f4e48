/*
 * Packed form of a checkbox column; carries no fields beyond its parent.
 */
namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    using ElbeRix.Framework.Serialization;

    public class PackedCheckboxColumnTemplate : PackingContainer<PackedInputColumnTemplate>
    {
    }
}
