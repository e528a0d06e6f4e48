/*
 * Packed text input item that holds a prompt and the entered value as PackedString fields with
 * plain accessors.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedTextInputItem : PackingContainer<PackedInputInteractionItem>
    {
        PackedString prompt;
        PackedString value;

        public PackedString Prompt
        {
            get { return prompt; }
            set { this.prompt = value; }
        }

        public PackedString Value
        {
            get { return value; }
            // In the setter, value is the incoming argument, so this.value is needed to reach the
            // field of the same name.
            set { this.value = value; }
        }
    }
}
