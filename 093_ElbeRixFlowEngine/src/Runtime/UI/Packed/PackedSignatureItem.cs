/*
 * Packed signature input with a prompt string and a value in a generic container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSignatureItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        public PackingContainer Value
        {
            get;
            set;
        }
    }
}
