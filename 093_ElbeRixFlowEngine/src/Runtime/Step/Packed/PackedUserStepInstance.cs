/*
 * Packing container typed on PackedWorkflowStepInstance that holds interaction items, exits, the
 * chosen exit index as a string and a nested souvenir container.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedUserStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedList InteractionItems { get; set; }
        public PackedList Exits { get; set; }
        public PackedString ExitIndex { get; set; }
        public PackingContainer Souvenir { get; set; }
    }
}
