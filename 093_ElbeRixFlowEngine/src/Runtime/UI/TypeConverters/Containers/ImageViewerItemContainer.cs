/*
 * Holds the URI of an image to show and the parent interaction container, both fixed at
 * construction.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class ImageViewerItemContainer
    {
        public ImageViewerItemContainer(string uri, InteractionItemContainer parent)
        {
            this.Uri = uri;
            this.Parent = parent;
        }

        public string Uri { get; private set; }

        public InteractionItemContainer Parent { get; private set; }
    }
}
