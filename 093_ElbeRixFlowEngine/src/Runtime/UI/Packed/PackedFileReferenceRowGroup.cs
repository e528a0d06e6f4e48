/*
 * Packed group that holds only a PackedList of file reference rows.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedFileReferenceRowGroup : PackingContainer
    {
        public PackedList FileReferenceRows
        {
            get;
            set;
        }
    }
}
