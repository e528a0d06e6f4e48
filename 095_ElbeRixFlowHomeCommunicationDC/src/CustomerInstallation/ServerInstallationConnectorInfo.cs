/*
 * Plain per-connector record with no Version, since it does not derive from BcObject. It holds a
 * species, names, a service flag and a dictionary of string properties.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class ServerInstallationConnectorInfo
	{
		public string ConnectorSpecies { get; set; }
		public string ConnectorDisplayName { get; set; }
		public string ConnectorName { get; set; }
		public bool ConnectorService { get; set; }
		public Dictionary<string, string> Properties { get; set; }
	}
}
