/*
 * Packed user step instance: packed interaction items and exits, the chosen exit index as a
 * string, and a packed souvenir container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedUserStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedList InteractionItems { get; set; }

        public PackedList Exits { get; set; }

        public PackedString ExitIndex { get; set; }

        public PackingContainer Souvenir { get; set; }
    }
}
