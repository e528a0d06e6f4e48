/*
 * Base packed errand for the checklist and created sub-task errands: text, a list of blurbs and a
 * result container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedErrand : PackingContainer
    {
        public PackedString Text
        {
            get;
            set;
        }

        public PackedList Blurbs
        {
            get;
            set;
        }

        public PackingContainer ResultOrNull
        {
            get;
            set;
        }
    }
}
