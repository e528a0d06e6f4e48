/*
 * Packing container typed on PackedWorkflowStepInstance that holds a packed list of interaction
 * items, plus the icon name and the background color index, both as packed strings.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedPinnedStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedList InteractionItems { get; set; }
        public PackedString IconStringName { get; set; }
        public PackedString BackgroundColorIndex { get; set; }
    }
}
