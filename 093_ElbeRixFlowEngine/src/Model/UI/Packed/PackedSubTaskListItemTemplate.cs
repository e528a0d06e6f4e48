/*
 * Packed subtask list item over the input interaction item layer: an executable identity as text
 * and a SubTaskTemplates list.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedSubTaskListItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public PackedString ExecutableIdentity { get; set; }
        public PackedList SubTaskTemplates { get; set; }
    }
}
