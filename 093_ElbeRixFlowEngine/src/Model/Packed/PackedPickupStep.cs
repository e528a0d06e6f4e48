/*
 * Packed pickup step, with no fields beyond its base container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPickupStep : PackingContainer<PackedSingleConnectionStep> { }
}
