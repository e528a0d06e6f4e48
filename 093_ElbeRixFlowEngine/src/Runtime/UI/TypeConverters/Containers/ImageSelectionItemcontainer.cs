/*
 * Holds an image selection input's prompt, the indexes of the selected images and the parent input
 * container. The index sequence is stored as given, so it is not copied or checked for duplicates
 * or range.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;

    public class ImageSelectionItemContainer
    {
        public ImageSelectionItemContainer(string prompt, IEnumerable<int> selectedIndexes, InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.SelectedIndexes = selectedIndexes;
            this.Parent = parent;
        }

        public string Prompt { get; private set; }

        public IEnumerable<int> SelectedIndexes { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
