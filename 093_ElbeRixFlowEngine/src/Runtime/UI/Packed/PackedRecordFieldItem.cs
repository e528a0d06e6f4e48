/*
 * Packed record field item with a label, a text and a large-font flag.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedRecordFieldItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString Label
        {
            get;
            set;
        }

        public PackedString Text
        {
            get;
            set;
        }

        public PackedBoolean UseLargeFont
        {
            get;
            set;
        }
    }
}
