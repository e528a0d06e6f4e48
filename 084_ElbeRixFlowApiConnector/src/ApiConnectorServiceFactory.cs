/*
 * Creates ASHX clients that share one flow session: a metadata client addressed by a service name
 * and the connector id, and a generator client built from the session alone.
 */
using System;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
	public class ApiConnectorServiceFactory : IApiConnectorServiceFactory
	{
		public ApiConnectorServiceFactory(IFlowSession flowSession)
		{
			_flowSession = flowSession;
		}

		public IWcfClient<IApiConnectorMetadataService> GetMetadataService<T>(T connector) where T : IFlowConnector
		{
			// The service name is normally the full name of the connector's runtime type; if the
			// instance name contains ␝, the part before the first ␝ is used instead, so "A␝B"
			// gives "A".
			string flowServiceName = connector.GetType().FullName;

			if (connector.InstanceName.Contains("␝"))
				flowServiceName = connector.InstanceName.Split('␝')[0];

			return new ASHXClient<IApiConnectorMetadataService>(_flowSession, flowServiceName, connector.ConnectorId);
		}

		public IWcfClient<IConnectorGeneratorService> GetCompilerService()
		{
			return new ASHXClient<IConnectorGeneratorService>(_flowSession);
		}

		private readonly IFlowSession _flowSession;
	}
}
