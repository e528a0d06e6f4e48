/*
 * WCF contract for browsing an API connector's metadata: root nodes, child nodes, operations and
 * parameters. Each is one request and response pair whose operation is marked with the
 * UseNetDataContractSerializer attribute.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    [ServiceContract(Namespace = "http://elberix.se/connector/apiconnector/metadata/1.0")]
    public interface IApiConnectorMetadataService
    {
        [OperationContract]
        [UseNetDataContractSerializer]
        GetRootNodesResponse GetRootNodes(GetRootNodesRequest request);

        [OperationContract]
        [UseNetDataContractSerializer]
        GetChildNodesResponse GetChildNodes(GetChildNodesRequest request);

        [OperationContract]
        [UseNetDataContractSerializer]
        GetOperationsResponse GetOperations(GetOperationsRequest request);

        [OperationContract]
        [UseNetDataContractSerializer]
        GetParametersResponse GetParameters(GetParametersRequest request);

        /// <summary>
        /// Carries no OperationContract, so WCF leaves it out of the service contract; it can be
        /// read only on a local implementation, never through a channel.
        /// </summary>
        IEnumerable<Type> ContractTypes { get; }
    }
}
