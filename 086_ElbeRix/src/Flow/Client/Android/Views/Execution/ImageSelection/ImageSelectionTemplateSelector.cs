/*
 * Makes image-selection lists use one item layout for every object, with no header rows.
 */
using ElbeRix.Flow.Client.Android.ExecutionManager.Templates;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.MvvmCross.ViewModels.Execution.HistoryEvents;


namespace ElbeRix.Flow.Client.Android.Views.Execution.ImageSelection
{
    public class ImageSelectionTemplateSelector : IRecyclerViewTemplateSelector
    {
        public int GetLayoutForType(object item)
        {
            // The item is ignored, so every cell uses the same layout.
            return Resource.Layout.item_execution_image_selector;
        }

        public bool IsHeader(object item)
        {
            // No item is treated as a header, whatever its type.
            return false;
        }
    }
}
