using System.ServiceModel;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;

namespace ElbeRix.Flow.ApiConnector.Contracts.MetadataService
{
    /// <summary>
    /// Represents a service providing information about what methods (directories) are available
    /// to collect data from in a service using <see cref="IApiConnectorMetadataService"/>
    /// </summary>
    [ServiceContract(Namespace = "http://elberix.se/connector/apiconnector/metadata/1.0")]
    public interface IMetadataDirectoryService
    {
        /// <summary>
        /// Gets metadtaset information
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [OperationContract]
        [UseNetDataContractSerializer]
        MetadataServiceInformationResponse GetMetadataServiceInformation(MetadataServiceInformationRequest request);

        /// <summary>
        /// Registers a service
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [OperationContract]
        ServiceRegistrationResponse Register(ServiceRegistrationRequest request);

        /// <summary>
        /// Unregisters a service
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The response</returns>
        [OperationContract]
        ServiceUnregistrationResponse Unregister(ServiceUnregistrationRequest request);
    }
}
