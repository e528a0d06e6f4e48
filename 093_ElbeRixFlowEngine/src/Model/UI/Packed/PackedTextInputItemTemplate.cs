/*
 * Packed form of a text input item over the input interaction item layer. It holds a nested prompt
 * and default value; flags for empty input, multiline, uppercase, suggestions, trimming and
 * password masking; and a keyboard type.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedTextInputItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public ElbeRix.Framework.Serialization.PackingContainer Prompt { get; set; }
        public ElbeRix.Framework.Serialization.PackingContainer DefaultValue { get; set; }
        public ElbeRix.Framework.Serialization.PackedBoolean AllowEmpty { get; set; }
        public ElbeRix.Framework.Serialization.PackedBoolean Multiline { get; set; }
        public ElbeRix.Framework.Serialization.PackedBoolean ForceUppercase { get; set; }
        public ElbeRix.Framework.Serialization.PackedBoolean EnableSuggestions { get; set; }
        public PackedBoolean AutoTrim { get; set; }
        public PackedBoolean PasswordMask { get; set; }
        /// <summary>
        /// Kept as plain text.
        /// </summary>
        public PackedString KeyboardType { get; set; }
    }
}
