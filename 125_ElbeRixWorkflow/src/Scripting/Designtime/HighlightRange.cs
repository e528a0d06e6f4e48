/*
 * Describes one highlighted span of script text for the editor: a start offset, a length, a
 * category from RangeType, and the autocomplete suggestions offered after the span.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Designtime
{
	public class HighlightRange
	{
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

		public HighlightRange(int start, int length, RangeType type, IEnumerable<AutoCompleteItem> autoCompleteItemsAfter = null)
		{
			this.Start = start;
			this.Length = length;
			this.Type = type;
			// A null list becomes an empty sequence, so readers can enumerate
			// AutoCompleteItemsAfter without a null check; the public setter can still replace it
			// later.
			this.AutoCompleteItemsAfter = autoCompleteItemsAfter ?? Enumerable.Empty<AutoCompleteItem>();
		}

		public int Start { get; private set; }

		public int Length { get; private set; }

		public RangeType Type { get; private set; }

		public IEnumerable<AutoCompleteItem> AutoCompleteItemsAfter { get; set; }

		public override string ToString()
		{
			return string.Format("[{0}:{1}]: {2}", this.Start, this.Length, this.Type);
		}
	}
}
