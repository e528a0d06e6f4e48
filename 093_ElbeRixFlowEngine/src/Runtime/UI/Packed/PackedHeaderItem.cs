/*
 * Packed header item that holds a single text string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedHeaderItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString Text
        {
            get;
            set;
        }
    }
}
