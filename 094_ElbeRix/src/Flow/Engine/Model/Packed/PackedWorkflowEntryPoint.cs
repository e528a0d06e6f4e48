/*
 * Entry point type with no fields of its own, typed by the single-connection step layer.
 */
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflowEntryPoint : PackingContainer<PackedSingleConnectionStep>
    {
    }
}
