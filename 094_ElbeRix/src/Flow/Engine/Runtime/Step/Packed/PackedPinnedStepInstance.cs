/*
 * Packed pinned step instance holding its interaction items, icon name and background color index.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedPinnedStepInstance : PackingContainer<PackedWorkflowStepInstance>
    {
        public PackedList InteractionItems { get; set; }

        public PackedString IconStringName { get; set; }

        /// <summary>
        /// The index is kept as text; PinnedStepInstance turns a null value back into -1 and parses
        /// anything else.
        /// </summary>
        public PackedString BackgroundColorIndex { get; set; }
    }
}
