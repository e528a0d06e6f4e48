/*
 * Describes a tooltip by its text, label and Guid code, plus a list of fields that each take a
 * database column with an editor, length and position. The constructors set Fields to an empty
 * list, Code to Guid.Empty, and the strings and Length to null or zero, so unset values start out
 * explicit.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class TooltipConfiguration
    {
        public string Tooltip { get; set; }

        public string Label { get; set; }

        public Guid Code { get; set; }

        public List<TooltipFieldConfiguration> Fields { get; set; }

        public TooltipConfiguration()
        {
            Fields = new List<TooltipFieldConfiguration>();
            Tooltip = null;
            Code = Guid.Empty;
        }
    }

    public class TooltipFieldConfiguration
    {
        public string DatabaseColumn { get; set; }

        public string Editor { get; set; }

        public int Length { get; set; }

        public int Position { get; set; }

        public TooltipFieldConfiguration()
        {
            DatabaseColumn = null;
            Editor = null;
            Length = 0;
        }
    }
}
