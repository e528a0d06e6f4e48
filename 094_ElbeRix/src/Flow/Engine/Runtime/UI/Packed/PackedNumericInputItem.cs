/*
 * Packed numeric input item that holds its value and prompt as PackedString fields, with no
 * parsing or range checks.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedNumericInputItem : PackingContainer<PackedInputInteractionItem>
    {
        PackedString value;
        PackedString prompt;

        /// <summary>
        /// The numeric value is typed as PackedString, not as a number, and the accessors pass it
        /// through unchanged.
        /// </summary>
        public PackedString Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public PackedString Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }
    }
}
