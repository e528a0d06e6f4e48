/*
 * Packed link item with large and small text strings and a URI string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedLinkItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString LargeText
        {
            get;
            set;
        }

        public PackedString SmallText
        {
            get;
            set;
        }

        public PackedString URI
        {
            get;
            set;
        }
    }
}
