/*
 * Packed date picker input that holds its value and prompt as strings, plus a flag for whether an
 * empty value is allowed.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedDatePickerItem : PackingContainer<PackedInputInteractionItem>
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

        public PackedBoolean AllowEmpty
        {
            get;
            set;
        }
    }
}
