/*
 * Describes one result column: its code, description and native type name.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public class HeaderDto
    {
        public string ColumnCode { get; set; }
        public string ColumnDescription { get; set; }
        public string NativeType { get; set; }
    }
}
