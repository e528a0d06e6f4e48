/*
 * Packed form of a list selection input item, over the input interaction item layer. It holds the
 * source and row template, prompt, default selection and result transformation, plus flags for
 * multiselect, auto show, empty selection and barcode handling.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedListSelectionItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public ElbeRix.Framework.Serialization.PackedString Source { get; set; }
        public PackedBoolean Multiselect { get; set; }
        public PackingContainer RowTemplate { get; set; }
        public PackingContainer Prompt { get; set; }
        public PackingContainer DefaultSelectionExpression { get; set; }
        public PackedString ResultTransformationExpression { get; set; }
        public PackedBoolean AutoShow { get; set; }
        public PackedBoolean HandlesBarcodesInternally { get; set; }
        /// <summary>
        /// Held as one string, not as a PackedList.
        /// </summary>
        public PackedString BarcodeMatchFieldsSemicolonSeparated { get; set; }
        /// <summary>
        /// Stored by enum name, like the other enum values in these stored forms.
        /// </summary>
        public PackedString InlineOption { get; set; }
        public PackedBoolean AllowEmpty { get; set; }
    }
}
