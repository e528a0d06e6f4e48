/*
 * Flag bits that combine by bitwise OR; for example, Bold | Underline is 1 + 4 = 5.
 */
using System;

namespace ElbeRix.Flow.Engine.Model.UI;

[Flags]
public enum FontStyling
{
	None = 0,
	Bold = 1 << 0,
	Italic = 1 << 1,
	Underline = 1 << 2
}
