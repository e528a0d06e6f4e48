/*
 * Packed static text item that holds a single text string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedStaticTextItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString Text
        {
            get;
            set;
        }
    }
}
