/*
 * Describes one span of expression text: its start, its length, a RangeType classifying it,
 * optional extra text, and the completion items to offer after it. The shorter constructors chain
 * to the five-argument one, which copies the items with ToList. The three-argument form passes an
 * empty sequence and a null ExtraInfo. AutoCompleteItemsAfter is the only publicly settable
 * property.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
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
			Comment,
			Type
		}

		public HighlightRange(int start, int length, RangeType type, IEnumerable<AutoCompleteItem> autoCompleteItemsAfter)
			: this(start, length, type, autoCompleteItemsAfter, null) {}

		public HighlightRange(int start, int length, RangeType type, IEnumerable<AutoCompleteItem> autoCompleteItemsAfter, string extraInfo)
		{
			Start						= start;
			Length						= length;
			Type						= type;
			AutoCompleteItemsAfter		= autoCompleteItemsAfter.ToList();
			ExtraInfo					= extraInfo;
		}

		public HighlightRange(int start, int length, RangeType type)
			: this(start, length, type, Enumerable.Empty<AutoCompleteItem>(), null) {}

		public int								Start
		{
			get;
			private set;
		}

		public int								Length
		{
			get;
			private set;
		}

		public RangeType						Type
		{
			get;
			private set;
		}

		public string							ExtraInfo
		{
			get;
			private set;
		}

		public IEnumerable<AutoCompleteItem>	AutoCompleteItemsAfter
		{
			get;
			set;
		}

		/// <summary>
		/// Formats as "[start:length]: Type"; for example, start 4, length 3 and Keyword give
		/// "[4:3]: Keyword".
		/// </summary>
		public override string					ToString()
		{
			return string.Format("[{0}:{1}]: {2}", Start, Length, Type);
		}
	}
}
