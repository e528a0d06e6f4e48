/*
 * Exported connector reference, identified by its name only.
 */
namespace Elberix.Flow.Client.Portal2.Dto.ImportExport;

public class ConnectorExportDto
{
    public string Name { get; set; }
}
