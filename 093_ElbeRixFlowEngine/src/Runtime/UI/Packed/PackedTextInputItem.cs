/*
 * Packed text input that holds prompt and value strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedTextInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        public PackedString Value
        {
            get;
            set;
        }
    }
}
