/*
 * Describes one result column: its code, its description and its native type name.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class HeaderDto
{
    public string ColumnCode { get; set; }
    public string ColumnDescription { get; set; }
    public string NativeType { get; set; }
}
