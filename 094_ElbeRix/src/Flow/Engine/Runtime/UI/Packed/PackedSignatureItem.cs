/*
 * Packed signature item that pairs a prompt string with a value held as an untyped
 * PackingContainer.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSignatureItem : PackingContainer<PackedInputInteractionItem>
    {
        PackedString prompt;
        PackingContainer value;

        public PackedString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        /// <summary>
        /// The value accepts any PackingContainer, unlike the PackedString values of the other
        /// input items.
        /// </summary>
        public PackingContainer Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
