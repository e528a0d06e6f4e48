/*
 * Holds a new connector name, the mapped connector name and the Species for one connector of a
 * package.
 */
namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageConnector
    {
        public string NewConnectorName { get; set; }
        public string MappedConnectorName { get; set; }
        public string Species { get; set; }
    }
}
