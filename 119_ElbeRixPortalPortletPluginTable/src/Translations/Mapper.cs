/*
 * Pairs a Guid code with a column name and a database column name.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Table.Translations
{
    public class Mapper
    {
        public Guid Code { get; set; }

        public String ColumnName { get; set; }

        public String DatabaseColumn { get; set; }
    }
}
