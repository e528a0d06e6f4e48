/*
 * Holds one URL string as a single hosting address entry.
 */
namespace Elberix.Connector.Service.Core;

public class HostingAddress
{
    public string Url { get; set; }
}
