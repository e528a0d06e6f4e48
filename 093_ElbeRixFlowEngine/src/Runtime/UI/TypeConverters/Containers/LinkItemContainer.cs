/*
 * Internal holder of a link's large text, small text, URI and parent container. Its setters are
 * internal, so code in the same assembly can change them after construction, unlike the private
 * setters used elsewhere.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    internal class LinkItemContainer
    {
        public LinkItemContainer(string largeText, string smallText, string uri, InteractionItemContainer parent)
        {
            this.LargeText = largeText;
            this.SmallText = smallText;
            this.URI = uri;
            this.Parent = parent;
        }

        public string LargeText { get; internal set; }

        public string SmallText { get; internal set; }

        public string URI { get; internal set; }

        public InteractionItemContainer Parent { get; internal set; }
    }
}
