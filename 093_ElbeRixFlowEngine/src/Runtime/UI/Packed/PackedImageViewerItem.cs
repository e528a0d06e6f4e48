/*
 * Packed image viewer item that holds only a URI string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedImageViewerItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString URI
        {
            get;
            set;
        }
    }
}
