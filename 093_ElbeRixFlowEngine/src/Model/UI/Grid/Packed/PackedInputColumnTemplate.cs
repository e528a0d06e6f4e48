/*
 * Packed input-column layer: its parent is the grid-column layer, and the checkbox, numeric and
 * text layers name it as their own parent.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Grid.Packed
{
    public class PackedInputColumnTemplate : PackingContainer<PackedGridColumnTemplate>
    {
        public PackedBoolean IsEditable { get; set; }
        public PackedBoolean IsEditableForNew { get; set; }
        public PackedString SourceColumn { get; set; }
        public PackedString InputType { get; set; }
        public PackedString DefaultValue { get; set; }
    }
}
