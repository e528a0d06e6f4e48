/*
 * Packed check box input that holds a boolean value and a prompt string on top of the packed input
 * item.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedCheckBoxItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedBoolean Value
        {
            get;
            set;
        }

        public PackedString Prompt
        {
            get;
            set;
        }
    }
}
