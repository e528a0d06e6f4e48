/*
 * Internal holder of a record field's label, its text, a large-font flag and the parent
 * interaction container.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    internal class RecordFieldItemContainer
    {
        public RecordFieldItemContainer(string label, string text, bool useLargeFont, InteractionItemContainer parent)
        {
            this.Label = label;
            this.Text = text;
            this.UseLargeFont = useLargeFont;
            this.Parent = parent;
        }

        public string Label { get; private set; }

        public string Text { get; private set; }

        public bool UseLargeFont { get; private set; }

        public InteractionItemContainer Parent { get; private set; }
    }
}
