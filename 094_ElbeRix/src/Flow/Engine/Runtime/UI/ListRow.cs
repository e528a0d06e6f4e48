/*
 * Base for a display row in a list. It holds the row index, large and small text, a style key and
 * a group text, and it matches a filter string against the row's text. Pack writes these values to
 * a PackedListRow, and the protected constructor reads them back for derived row types.
 */
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class ListRow
    {
        internal ListRow(int rowIndex, string largeText, string smallText, string style, string groupText)
        {
            RowIndex = rowIndex;
            LargeText = largeText;
            SmallText = smallText;
            Style = style;
            GroupText = groupText;
        }

        public int RowIndex { get; private set; }
        public string LargeText { get; private set; }
        public string SmallText { get; private set; }

        public string GroupText { get; private set; }

        public string Style { get; private set; }
        
        /// <summary>
        /// A case-insensitive ordinal substring search in the large, small and group text. For
        /// example, the filter "ab" matches LargeText "Crab" or GroupText "ABC".
        /// </summary>
        internal bool MatchesFilter(string filter)
        {
            return LargeText.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) != -1 || SmallText.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) != -1
                || GroupText.IndexOf(filter, System.StringComparison.OrdinalIgnoreCase) != -1;
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The index is stored as a string and is read back with int.Parse in the packed
            // constructor. The container gets no parent.
            return new PackedListRow {LargeText = LargeText, SmallText = SmallText, StyleKey = Style, Index = RowIndex.ToString(), GroupText = GroupText };
        }

        protected ListRow(PackedListRow packed, PackingContext packingContext) : this(int.Parse(packed.Index), packed.LargeText, packed.SmallText, packed.StyleKey, packed.GroupText)
        {
        }
    }
}
