using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// A connector as the Flow server and the designer host it: configured once by Initialize, then
	/// asked to parse the tasks stored in workflows.
	/// </summary>
	public interface IFlowConnector
	{
		IEnumerable<ConnectorConfigurationKey> ConfigurationKeys { get; }

		void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string instanceName, System.Guid? connectorId);

		string InstanceName { get; }

		System.Guid? ConnectorId { get; }

		bool RequiresAuthentication { get; }

		bool TestCredentials(string user, string password);

		IFlowConnectorTask ParseTask(XElement element);

		Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration);

		Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration);

		Dictionary<string, string> GetClientCredentials();

		bool HasCachableTasks { get; }
	}
}
