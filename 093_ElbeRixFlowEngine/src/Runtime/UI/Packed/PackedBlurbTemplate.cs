/*
 * Packed title and value pair, each a generic PackingContainer, so any packed type can fill either
 * slot.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedBlurbTemplate : PackingContainer
    {
        public PackingContainer Title
        {
            get;
            set;
        }

        public PackingContainer Value
        {
            get;
            set;
        }
    }
}
