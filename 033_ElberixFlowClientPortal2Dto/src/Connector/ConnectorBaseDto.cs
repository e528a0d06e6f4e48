/*
 * Minimal connector description giving its name and its type as strings.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Connector;

public class ConnectorBaseDto
{
    public string Name { get; set; }
    public string Type { get; set; }
}
