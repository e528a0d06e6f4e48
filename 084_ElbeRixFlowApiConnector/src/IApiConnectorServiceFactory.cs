/*
 * Hands out disposable WCF clients: one for the metadata service, picked for a given flow
 * connector, and one for the connector generator service.
 */
using System.ServiceModel;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
    public interface IApiConnectorServiceFactory
    {
        IWcfClient<IApiConnectorMetadataService> GetMetadataService<T>(T connector) where T : IFlowConnector;
        IWcfClient<IConnectorGeneratorService> GetCompilerService();
    }
}
