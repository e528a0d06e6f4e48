/*
 * Attribute holding one text value, set by its constructor and read-only outside the class.
 */
using System;

namespace ElbeRix.Controls.ToolTips
{
    public class TooltipAttribute : Attribute
    {
        public string Value { get; private set; }

        public TooltipAttribute(string value)
        {
            Value = value;
        }
    }
}
