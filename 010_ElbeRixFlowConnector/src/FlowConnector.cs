/*
 * Caches the namespace from the subclass's FlowConnectorAttribute on first access, and throws if
 * none is present.
 */
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector
{
	public abstract class FlowConnector
	{
		private XNamespace xNamespace;

		public XNamespace Namespace => xNamespace ?? (xNamespace = FlowConnectorAttribute.GetConnectorInfo(this).ConnectorNamespace);
	}
}
