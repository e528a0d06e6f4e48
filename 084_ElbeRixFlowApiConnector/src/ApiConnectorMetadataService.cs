/*
 * Serves design-time metadata queries (root nodes, child nodes, operations, parameters) by
 * forwarding each one to the metadata service of a connector of type T. A single connector
 * instance is created in the constructor and shared by all calls. Each call first re-runs
 * Initialize with the request's configuration and connector name, a fresh private storage and no
 * connector id, so the API source is rebuilt for every request. The source must implement
 * IApiSourceExtended for these calls to reach its metadata service.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector;
using MetadataService = ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.ApiConnector
{
    public abstract class ApiConnectorMetadataService<T> : IApiConnectorMetadataService where T : ApiConnectorBase, new()
    {
        private readonly T connector;

        protected ApiConnectorMetadataService()
        {
            connector = new T();
        }

        public MetadataService.GetRootNodesResponse GetRootNodes(MetadataService.GetRootNodesRequest request)
        {
            // Re-initializing here means the source always reflects this request's configuration
            // rather than the one from an earlier call on the shared connector.
            connector.Initialize(request.Configuration, new FlowConnectorPrivateStorage(connector), request.ConnectorName, null);
            return (connector.ApiSource as IApiSourceExtended).MetadataService.GetRootNodes(request);
        }

        public MetadataService.GetChildNodesResponse GetChildNodes(MetadataService.GetChildNodesRequest request)
        {
            connector.Initialize(request.Configuration, new FlowConnectorPrivateStorage(connector), request.ConnectorName, null);
            return (connector.ApiSource as IApiSourceExtended).MetadataService.GetChildNodes(request);
        }

        public MetadataService.GetOperationsResponse GetOperations(MetadataService.GetOperationsRequest request)
        {
            connector.Initialize(request.Configuration, new FlowConnectorPrivateStorage(connector), request.ConnectorName, null);
            return (connector.ApiSource as IApiSourceExtended).MetadataService.GetOperations(request);
        }

        public MetadataService.GetParametersResponse GetParameters(MetadataService.GetParametersRequest request)
        {
            connector.Initialize(request.Configuration, new FlowConnectorPrivateStorage(connector), request.ConnectorName, null);
            return (connector.ApiSource as IApiSourceExtended).MetadataService.GetParameters(request);
        }

        /// <summary>
        /// Declares no extra contract types.
        /// </summary>
        IEnumerable<Type> IApiConnectorMetadataService.ContractTypes
        {
            get { yield break; }
        }
    }
}
