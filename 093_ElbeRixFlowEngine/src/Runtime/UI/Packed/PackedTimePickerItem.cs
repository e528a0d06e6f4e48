/*
 * Packed time picker input with value and prompt strings and a flag for whether an empty value is
 * allowed.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedTimePickerItem : PackingContainer<PackedInputInteractionItem>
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
