/*
 * Packed numeric input whose value, like its prompt, is stored as a string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedNumericInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Value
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
