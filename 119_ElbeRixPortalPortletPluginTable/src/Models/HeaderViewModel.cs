/*
 * Code and caption of one result column, mapped by name from HeaderDto.
 */
namespace ElbeRix.Portal.PortletPlugin.Table.Models
{
    public class HeaderViewModel
    {
        public string ColumnCode { get; set; }

        public string ColumnDescription { get; set; }
    }
}
