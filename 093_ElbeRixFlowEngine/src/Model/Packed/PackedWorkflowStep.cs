/*
 * Packed base fields of a workflow step: the designer label, identity and lane identity strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedWorkflowStep : PackingContainer
    {
        public PackedString DesignerLabel { get; set; }

        public PackedString Identity { get; set; }

        public PackedString LaneIdentity { get; set; }
    }
}
