/*
 * Holds a button's text and its parent interaction container. Both properties are get-only and
 * fixed at construction, so a different text needs a new instance.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class ButtonItemContainer
    {
        public ButtonItemContainer(string text, InteractionItemContainer parent)
        {
            this.Text = text;
            this.Parent = parent;
        }

        public string Text { get; }

        public InteractionItemContainer Parent { get; }
    }
}
