/*
 * Packed menu selection input: a prompt, a PackedList of rows and the selected index.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedMenuSelectionItem : PackingContainer<PackedInputInteractionItem>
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

        /// <summary>
        /// The selected index is stored as a string.
        /// </summary>
        public PackedString SelectedIndex
        {
            get;
            set;
        }
    }
}
