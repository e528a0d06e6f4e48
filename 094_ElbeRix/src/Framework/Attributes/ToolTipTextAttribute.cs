/*
 * Attribute that carries tooltip text for its target, given through the constructor.
 */
using System;

namespace ElbeRix.Framework.Attributes
{
    public class ToolTipTextAttribute : Attribute
    {

        public string ToolTipText { get; set; }
        public ToolTipTextAttribute(String toolTipText)
        {
            ToolTipText = toolTipText;
        }
    }
}
