/*
 * One column mapping from the portlet's Mappers JSON. The Excel export uses Editor to choose a
 * format and Length as the number of decimal places.
 */
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class TablePluginPropertyModel
    {
        public string DatabaseColumn { get; set; }

        public string Code { get; set; }

        public string ColumnName { get; set; }

        public EditorType? Editor { get; set; }

        public int? Length { get; set; }
    }
}
