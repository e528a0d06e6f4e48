/*
 * Connector name collected by GetConnectors; NewName is never set there.
 */
namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    public class ConnectorImportDto
    {
        public string Name { get; set; }
        public string NewName { get; set; }
    }
}
