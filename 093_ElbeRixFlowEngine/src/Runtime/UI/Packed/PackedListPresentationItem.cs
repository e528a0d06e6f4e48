/*
 * Packed list presentation item: a prompt string and its rows as a PackedList.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedListPresentationItem : PackingContainer<PackedInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        public PackedList Rows
        {
            get;
            set;
        }
    }
}
