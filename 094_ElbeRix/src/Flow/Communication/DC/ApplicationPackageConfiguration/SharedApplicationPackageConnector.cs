/*
 * Holds one connector mapping: a new name, the mapped name and a Species string, with no
 * behaviour.
 */
using ElbeRix.Framework.Attributes;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
	[ApplicationPackage]
	public class SharedApplicationPackageConnector
	{
		public string NewConnectorName{ get; set; }
		public string MappedConnectorName { get; set; }
		public string Species { get; set; }
	}
}
