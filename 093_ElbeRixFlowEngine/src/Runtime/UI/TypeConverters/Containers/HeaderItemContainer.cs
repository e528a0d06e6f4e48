/*
 * Internal holder of a header's text and its parent interaction container. Both are set only in
 * the constructor.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    internal class HeaderItemContainer
    {
        public HeaderItemContainer(string text, InteractionItemContainer parent)
        {
            this.Text = text;
            this.Parent = parent;
        }

        public InteractionItemContainer Parent { get; private set; }

        public string Text { get; private set; }
    }
}
