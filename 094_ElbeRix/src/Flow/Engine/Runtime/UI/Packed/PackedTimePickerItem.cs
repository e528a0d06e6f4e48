/*
 * Packed time picker item that stores its value and prompt as PackedString and an allow-empty flag
 * as PackedBoolean. Its accessors store and return the fields without checks.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedTimePickerItem : PackingContainer<PackedInputInteractionItem>
    {
        PackedString value;
        PackedString prompt;
        PackedBoolean allowEmpty;

        /// <summary>
        /// The time is kept as a PackedString, and nothing here parses or validates it.
        /// </summary>
        public PackedString Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public PackedString Prompt
        {
            get { return prompt; }
            set { this.prompt = value; }
        }

        public PackedBoolean AllowEmpty
        {
            get { return allowEmpty; }
            set { this.allowEmpty = value; }
        }
    }
}
