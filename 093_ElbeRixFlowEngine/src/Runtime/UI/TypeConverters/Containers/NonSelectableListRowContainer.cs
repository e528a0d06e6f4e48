/*
 * Internal holder that adds a hyperlink string to a ListRowContainer, which holds the row's shared
 * fields.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    internal class NonSelectableListRowContainer
    {
        public NonSelectableListRowContainer(string hyperlink, ListRowContainer parent)
        {
            this.Hyperlink = hyperlink;
            this.Parent = parent;
        }

        public string Hyperlink { get; private set; }

        public ListRowContainer Parent { get; private set; }
    }
}
