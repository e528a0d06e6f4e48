/*
 * Packed list selection input with a prompt, rows, an auto-show flag, an inline option string and
 * a flag for allowing an empty choice.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedListSelectionItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        /// <summary>
        /// Rows is a single container here, whereas PackedListPresentationItem and
        /// PackedMenuSelectionItem use a PackedList.
        /// </summary>
        public PackingContainer Rows
        {
            get;
            set;
        }

        public PackedBoolean AutoShow
        {
            get;
            set;
        }

        public PackedString InlineOption
        {
            get;
            set;
        }

        public PackedBoolean AllowEmpty
        {
            get;
            set;
        }
    }
}
