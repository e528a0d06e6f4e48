/*
 * Packed file reference that pairs a name string with a generic container named Treasure.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedFileReference : PackingContainer
    {
        public PackedString Name
        {
            get;
            set;
        }

        public PackingContainer Treasure
        {
            get;
            set;
        }
    }
}
