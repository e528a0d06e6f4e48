/*
 * Packed menu row that pairs a generic value container with its display text.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedMenuRow : PackingContainer
    {
        public PackingContainer Value
        {
            get;
            set;
        }

        public PackedString DisplayText
        {
            get;
            set;
        }
    }
}
