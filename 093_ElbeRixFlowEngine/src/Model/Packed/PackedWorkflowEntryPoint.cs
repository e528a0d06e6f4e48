/*
 * Packed workflow entry point, which declares no fields of its own.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflowEntryPoint : PackingContainer<PackedSingleConnectionStep> { }
}
