/*
 * Gives every item the same row layout, ignoring the item itself. The minimized pinned row is used
 * when the selector is built with minimizedPinned true, and the maximized one otherwise. No item
 * is ever treated as a header.
 */
namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class PinnedUserstepTemplateSelector : IRecyclerViewTemplateSelector
    {
        private readonly bool minimizedPinned;

        public PinnedUserstepTemplateSelector(bool minimizedPinned)
        {
            this.minimizedPinned = minimizedPinned;
        }

        public int GetLayoutForType(object item)
        {
            if (this.minimizedPinned)
            {
                return Resource.Layout.control_execution_pinned_minimized_row;
            }
            else
            {
                return Resource.Layout.control_execution_pinned_maximized_row;
            }
        }

        public bool IsHeader(object item)
        {
            return false;
        }
    }
}
