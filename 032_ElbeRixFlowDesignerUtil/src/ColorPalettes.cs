/*
 * Builds a fixed palette of twelve colours once, in the static constructor, from hex codes grouped
 * by designer element.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElbeRix.Flow.Designer.Util
{
	public static class ColorPalettes
	{
		static ColorPalettes()
		{
			Flow6HexCodes = new List<string>
			{
				//Column
				"#EDFDD1",
				"#D0DEEF",
				"#D3FAF9",
				"#FAB9E1",
				//Row
				"#EFDEF0",
				"#DDF4FF",
				"#FFF9CD",
				//Swimlane
				"#FFB5B7",
				//DecisionTable
				"#D0EDB6",
				"#BAECDB",
				//Case
				"#E0D3C7",
				//MultilineItemContainerHeader
				"#FAE1C2",
			};

			// Parsed in list order, so index i in Flow6 is the colour of index i in Flow6HexCodes.
			Flow6 = Flow6HexCodes.Select(ColorTranslator.FromHtml).ToList();
		}

		public static List<Color> Flow6 { get; }

		public static List<string> Flow6HexCodes { get; }
	}
}
