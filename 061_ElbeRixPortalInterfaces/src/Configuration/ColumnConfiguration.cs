/*
 * Maps database columns to display settings: name, width, editor, length and position, plus one
 * default colour for the whole set. The constructor creates Columns as an empty list, so a new
 * instance never starts with a null list.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces.Configuration
{
    public class ColumnConfiguration
    {
        public string DatabaseColumn { get; set; }

        public Guid Code { get; set; }

        public string ColumnName { get; set; }

        public int Width { get; set; }

        public string Editor { get; set; }

        public int Length { get; set; }

        public int Position { get; set; }
    }

    public class ColumnsConfiguration
    {
        public List<ColumnConfiguration> Columns { get; set; }

        public string DefaultColor { get; set; }

        public ColumnsConfiguration()
        {
            Columns = new List<ColumnConfiguration>();
        }
    }
}
