/*
 * Marks one span of expression text for highlighting: start offset, length, a RangeType category,
 * optional extra text and the autocomplete items to offer after the span.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public class HighlightRange
    {
        public enum RangeType
        {
            NothingSpecial, OkFunction, ErrorFunction,
            OkVariable, ErrorVariable, Keyword, AlphaKeyword,
            Literal, Operator, Dot, RecordField, Paranthesis,
            Comma, Comment, Type
        }

        public HighlightRange(int start, int length, RangeType type, IEnumerable<AutoCompleteItem> autoCompleteItemsAfter, string extraInfo)
        {
            this.Start = start;
            this.Length = length;
            this.Type = type;
            // ToList takes a snapshot, so later changes to a lazy source sequence are not seen; a
            // null sequence throws here.
            this.AutoCompleteItemsAfter = autoCompleteItemsAfter.ToList();
            this.ExtraInfo = extraInfo;
        }

        /// <summary>
        /// The shorter constructors default to null ExtraInfo and, in the shortest one, to an empty
        /// item list.
        /// </summary>
        public HighlightRange(int start, int length, RangeType type, IEnumerable<AutoCompleteItem> autoCompleteItemsAfter)
            : this(start, length, type, autoCompleteItemsAfter, null)
        {
        }

        public HighlightRange(int start, int length, RangeType type)
            : this(start, length, type, Enumerable.Empty<AutoCompleteItem>(), null)
        {
        }

        public int Start { get; private set; }
        public int Length { get; private set; }
        public RangeType Type { get; private set; }
        public string ExtraInfo { get; private set; }
        /// <summary>
        /// Unlike the other properties, it has a public setter, so the items can be replaced after
        /// construction.
        /// </summary>
        public IEnumerable<AutoCompleteItem> AutoCompleteItemsAfter { get; set; }

        public override string ToString()
        {
            // For example, start 4, length 3 and type Keyword give "[4:3]: Keyword".
            return $"[{Start}:{Length}]: {Type}";
        }
    }
}
