/*
 * Packed single-connection step, used as the type argument of many step containers here, holding
 * one connection string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedSingleConnectionStep : PackingContainer<PackedWorkflowStep>
    {
        public PackedString Connection { get; set; }
    }
}
