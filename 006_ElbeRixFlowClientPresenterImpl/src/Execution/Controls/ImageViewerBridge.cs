/*
 * Passes an image viewer item's URI to the presenter, read from the item each time Uri() is
 * called.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class ImageViewerBridge : IImageViewerQuerist
    {
        private readonly ImageViewerItem _item;

        public ImageViewerBridge(ImageViewerItem item)
        {
            _item = item;
        }

        public string Uri()
        {
            return _item.URI;
        }
    }
}
