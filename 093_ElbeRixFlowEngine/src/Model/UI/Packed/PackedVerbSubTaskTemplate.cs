/*
 * Packed verb subtask over the PackedSubTaskTemplate layer: the same output variable and pills
 * fields as the output form, plus an AllowMultipleInvokes flag.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedVerbSubTaskTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedSubTaskTemplate>
    {
        public PackedBoolean AllowMultipleInvokes { get; set; }
        public PackedString OutputVariableName { get; set; }
        public PackedString WorkflowOutputVariables { get; set; }
        public PackedList Pills { get; set; }
    }
}
