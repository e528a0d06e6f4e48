/*
 * Packed list row that adds one hyperlink string to what its PackingContainer base holds.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedNonselectableListRow : PackingContainer<PackedListRow>
    {
        PackedString hyperlink;

        public PackedString Hyperlink
        {
            get { return hyperlink; }
            set { hyperlink = value; }
        }
    }
}
