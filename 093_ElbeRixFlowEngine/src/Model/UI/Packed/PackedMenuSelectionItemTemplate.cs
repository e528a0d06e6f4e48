/*
 * Packed form of a menu selection input item: a nested prompt, default value, row text and empty
 * option text, plus the source and key field id as text.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedMenuSelectionItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public PackingContainer Prompt { get; set; }
        public PackingContainer DefaultValue { get; set; }
        public PackingContainer RowText { get; set; }
        /// <summary>
        /// HasEmptyOption and AllowEmptyOption are stored as two separate flags.
        /// </summary>
        public PackedBoolean HasEmptyOption { get; set; }
        public PackedBoolean AllowEmptyOption { get; set; }
        public PackingContainer EmptyOptionText { get; set; }
        public PackedString KeyFieldId { get; set; }
        public PackedString Source { get; set; }
    }
}
