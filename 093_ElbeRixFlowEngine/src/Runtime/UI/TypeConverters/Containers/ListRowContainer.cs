/*
 * Holds the data shared by list rows: a position index, large and small texts, a style key and a
 * group text. NonSelectableListRowContainer and SelectableListRowContainer both point to one as
 * their Parent.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class ListRowContainer
    {
        public ListRowContainer(int index, string largeText, string smallText, string styleKey, string groupText)
        {
            this.Index = index;
            this.LargeText = largeText;
            this.SmallText = smallText;
            this.StyleKey = styleKey;
            this.GroupText = groupText;
        }

        public int Index { get; private set; }

        public string LargeText { get; private set; }

        public string SmallText { get; private set; }

        public string StyleKey { get; private set; }

        public string GroupText { get; private set; }
    }
}
