/*
 * Base for list rows: each row keeps its index, large and small text, style and group text, and
 * can be tested against a filter and packed. The packed form stores the index as a string, which
 * the packed constructor parses back. Both extra constructors chain into the main one.
 */
using System;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public abstract class ListRow
    {
        protected ListRow(int rowIndex, string largeText, string smallText, string style, string groupText)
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
        /// Case-insensitive substring test on large, small and group text; the filter "abc" matches
        /// "xABCx". An empty filter matches every row, since IndexOf of an empty string returns 0.
        /// </summary>
        internal bool MatchesFilter(string filter)
        {
            return
                LargeText.IndexOf(filter, StringComparison.OrdinalIgnoreCase) != -1 ||
                SmallText.IndexOf(filter, StringComparison.OrdinalIgnoreCase) != -1 ||
                GroupText.IndexOf(filter, StringComparison.OrdinalIgnoreCase) != -1;
        }

        /// <summary>
        /// Tries large, small and group text in that order and stops at the first true result.
        /// </summary>
        internal bool MatchesFilter(Func<string, bool> predicate)
        {
            return
                predicate(this.LargeText) ||
                predicate(this.SmallText) ||
                predicate(this.GroupText);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedListRow
                   {
                       LargeText = this.LargeText,
                       SmallText = this.SmallText,
                       StyleKey = this.Style,
                       GroupText = this.GroupText,
                       Index = this.RowIndex.ToString()
                   };
        }

        /// <summary>
        /// int.Parse throws if the stored index is not a decimal integer.
        /// </summary>
        protected ListRow(PackedListRow packed, PackingContext packingContext) :
            this(int.Parse(packed.Index), packed.LargeText, packed.SmallText, packed.StyleKey, packed.GroupText)
        {
        }

        protected ListRow(ListRowContainer container, PackingContext context) :
            this(container.Index, container.LargeText, container.SmallText, container.StyleKey, container.GroupText)
        {
        }
    }
}
