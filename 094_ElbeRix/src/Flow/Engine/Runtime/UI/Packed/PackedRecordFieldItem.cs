/*
 * Packed record field item that holds a label, the field's text and a large-font flag. Each
 * property reads or writes its own field directly, with no checks.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedRecordFieldItem : PackingContainer<PackedInteractionItem>
    {
        PackedString label;
        PackedString text;
        PackedBoolean useLargeFont;

        public PackedString Label
        {
            get { return label; }
            set { label = value; }
        }

        public PackedString Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// The flag is typed as PackedBoolean rather than bool, as the time picker's allow-empty
        /// flag also is.
        /// </summary>
        public PackedBoolean UseLargeFont
        {
            get { return useLargeFont; }
            set { useLargeFont = value; }
        }
    }
}
