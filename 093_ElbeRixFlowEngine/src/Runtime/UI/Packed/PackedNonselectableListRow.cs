/*
 * Packed list row that adds a hyperlink string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedNonselectableListRow : PackingContainer<PackedListRow>
    {
        public PackedString Hyperlink
        {
            get;
            set;
        }
    }
}
