using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Designer.Util
{
	/// <summary>
	/// Makes unique node labels by adding "(n)" suffixes.
	/// </summary>
	public class SequenceNameGenerator
	{
		/// <summary>
		/// The purpose of this labelling system is to have unique names for the nodes in the graph.
		/// In case of the user continues the usage of the duplicate names, these names must be modified with "(x)" and thus have unique nodes. 
		/// </summary>
		public string CreateNewUniqueLabelText(string newText, IEnumerable<string> usedNames)
		{
			var comparableLabelNames = usedNames.ToList();

			// Only spaces and line breaks at the ends are trimmed; inner text is kept.
			var newLabelText = newText.Trim().Trim('\r', '\n');
			if (IsLabelTextUnique(newLabelText, comparableLabelNames))
				return newLabelText;

			// Remove sequence ( X )
			if (Regex.IsMatch(newLabelText, @"\((\d+)\)\z"))
				newLabelText = Regex.Replace(newLabelText, @"\((\d+)\)\z", string.Empty);

			// Try to find unique sequence ending :
			// text, text(2), text(3), ...
			for (int ix = 1; ; ix++)
			{
				var number = ix.ToString(CultureInfo.InvariantCulture);
				var compareLabelText = newLabelText + (ix == 1
													   ? string.Empty
													   : "(" + number + ")");
				if (IsLabelTextUnique(compareLabelText, comparableLabelNames))
					return compareLabelText;
			}
		}

		public bool IsLabelTextUnique(string newText, IReadOnlyList<string> usedNames)
		{
			// Whitespace, '+' and non-ASCII characters are ignored, and case is ignored, so "A b"
			// equals "ab".
			var compareText = Regex.Replace(newText, @"[\s+]|[^\x20-\x7F]", string.Empty);

			var result = usedNames
				.Select(
					textLabel => Regex.Replace(textLabel, @"[\s+]|[^\x20-\x7F]", string.Empty))
				.Any(
					itemTextToCompare => compareText.Equals(itemTextToCompare, StringComparison.InvariantCultureIgnoreCase));

			return !result;
		}
	}
}
