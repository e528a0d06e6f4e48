/*
 * Wraps a list of HostingAddress entries, which stays null until set.
 */
namespace Elberix.Connector.Service.Core;

public class HostingAddresses
{
        public List<HostingAddress> HostingAddress { get; set; }
}
