/*
 * Pickup step type with no fields of its own, on the single-connection step layer.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPickupStep : PackingContainer<PackedSingleConnectionStep>
    {
    }
}
