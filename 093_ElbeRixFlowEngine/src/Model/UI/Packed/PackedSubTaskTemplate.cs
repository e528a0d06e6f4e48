/*
 * Parent layer named by the output and verb subtask forms: nested text, icon and workflow version
 * strings, and a list of start variable mappings.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedSubTaskTemplate : ElbeRix.Framework.Serialization.PackingContainer
    {
        public ElbeRix.Framework.Serialization.PackingContainer Text { get; set; }
        public PackedString IconString { get; set; }
        public PackedString WorkflowVersion { get; set; }
        public PackedList StartVariableMappings { get; set; }
    }
}
