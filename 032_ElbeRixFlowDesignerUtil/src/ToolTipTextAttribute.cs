/*
 * Attribute holding one tooltip string, given at construction and settable afterwards.
 */
using System;

namespace ElbeRix.Flow.Designer.Util
{
	public class ToolTipTextAttribute : Attribute
	{
		public string ToolTipText { get; set; }

		public ToolTipTextAttribute(string toolTipText)
		{
			ToolTipText = toolTipText;
		}
	}
}
