/*
 * Packed output subtask over the PackedSubTaskTemplate layer: output variable text, pill and post
 * blurb lists, and nested templates for new and finished text.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedOutputSubTaskTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedSubTaskTemplate>
    {
        public PackedString OutputVariableName { get; set; }
        public PackedString WorkflowOutputVariables { get; set; }
        public PackedList Pills { get; set; }
        public PackedList PostBlurbs { get; set; }
        public PackingContainer NewTextTemplate { get; set; }
        public PackingContainer FinishedSubTaskTextTemplate { get; set; }
    }
}
