/*
 * Packed static text item that holds one text string and, unlike the input items, no value.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedStaticTextItem : PackingContainer<PackedInteractionItem>
    {
        PackedString text;

        public PackedString Text
        {
            get { return text; }
            set { text = value; }
        }
    }
}
