/*
 * Packed blurb for a sub-workflow errand: key and value strings plus a darker theme colour string.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedSubworkflowErrandBlurb : PackingContainer
    {
        public PackedString Key
        {
            get;
            set;
        }

        public PackedString Value
        {
            get;
            set;
        }

        public PackedString DarkerThemeColor
        {
            get;
            set;
        }
    }
}
