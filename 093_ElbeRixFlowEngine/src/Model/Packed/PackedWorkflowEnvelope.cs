/*
 * Wraps a packed workflow and its metadata as two general containers.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflowEnvelope : PackingContainer
    {
        public PackingContainer Workflow { get; set; }

        public PackingContainer Metadata { get; set; }
    }
}
