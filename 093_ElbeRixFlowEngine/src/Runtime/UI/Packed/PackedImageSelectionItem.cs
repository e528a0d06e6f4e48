/*
 * Packed image selection input: a prompt plus the selected entries as a packed list of ints.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedImageSelectionItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString Prompt
        {
            get;
            set;
        }

        public PackedObject<List<int>> SelectedItems
        {
            get;
            set;
        }
    }
}
