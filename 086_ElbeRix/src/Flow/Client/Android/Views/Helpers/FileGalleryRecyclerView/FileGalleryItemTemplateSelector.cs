/*
 * Picks gallery layouts by type: file references and file reference commands share the image
 * layout, and header view models get the header layout. Any other item gets 0.
 */
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.FileGalleryRecyclerView
{
    public class FileGalleryItemTemplateSelector : IRecyclerViewTemplateSelector
    {
        public int GetLayoutForType(object item)
        {
            if (item is FileReferenceViewModel)
            {
                return Resource.Layout.FileGalleryImage;
            }

            if (item is FileReferenceCommandViewModel)
            {
                return Resource.Layout.FileGalleryImage;
            }

            if (item is FileReferenceHeaderViewModel)
            {
                return Resource.Layout.FileGalleryHeader;
            }

            return 0;
        }

        /// <summary>
        /// Agrees with GetLayoutForType, so header view models are the only items flagged as
        /// headers.
        /// </summary>
        public bool IsHeader(object item)
        {
            if (item is FileReferenceHeaderViewModel)
            {
                return true;
            }

            return false;
        }
    }
}
