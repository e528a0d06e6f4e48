/*
 * Marks one span of an expression's text, given as a start offset and a length, with a
 * highlighting kind and the auto-complete items to offer after that span.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    /// <summary>
    /// A range in the input string with a special meaning
    /// </summary>
    public class HighlightRange
    {
        /// <summary>
        /// The type of functionality
        /// </summary>
        public enum RangeType
        {
            NothingSpecial,
            OkFunction,
            ErrorFunction,
            OkVariable,
            ErrorVariable,
            Keyword,
            AlphaKeyword,
            Literal,
            Operator,
            Dot,
            RecordField,
            Paranthesis,
            Comma,
            Comment
        }

        public int Start { get; private set; }
        public int Length { get; private set; }
        public RangeType Type { get; private set; }
        public IEnumerable<AutoCompleteItem> AutoCompleteItemsAfter { get; set; }

        /// <summary>
        /// A null item list is replaced with an empty sequence, so the property is non-null after
        /// construction, though the public setter can still change it.
        /// </summary>
        public HighlightRange(int start, int length, RangeType type, IEnumerable<AutoCompleteItem> autoCompleteItemsAfter = null)
        {
            Start = start;
            Length = length;
            Type = type;
            AutoCompleteItemsAfter = autoCompleteItemsAfter ?? Enumerable.Empty<AutoCompleteItem>();
        }

        #region Public methods

        /// <summary>
        /// Debug form: for example, start 4, length 3 and type Keyword give [4:3]: Keyword.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}:{1}]: {2}", Start, Length, Type);
        }

        #endregion
    }
}
