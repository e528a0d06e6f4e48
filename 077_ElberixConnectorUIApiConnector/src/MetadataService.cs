/*
 * Answers design-time metadata requests, either from per-connector cache files under the current
 * directory or by relaying the request to the UI host service. GetMetadata first tries
 * GetResponseFromCache unless caching is off or fresh data is demanded. Otherwise it wraps the
 * request in a Base64 RelayMessage, calls the host and unwraps the reply. A successful reply is
 * serialized with DataContractSerializer to Base64 and handed to AddResponseToCache. The writer
 * and the reader share the folder layout, the file naming per request type and the list of known
 * types, so any change to one must be made to the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Misc.Requests;
using Elberix.Connector.ApiConnector.Shared.Misc.Responses;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.Interop.Services;

namespace Elberix.Connector.UI.ApiConnector
{
    internal class MetadataService : IOperationMetadataService
    {
        private readonly IServiceClient<IUIHostService> uiHostService;
        private readonly bool cachingEnabled;
        /// <summary>
        /// These extra data contract types are merged with KnownTypes whenever messages are
        /// serialized, and a null argument is stored as an empty sequence.
        /// </summary>
        private readonly IEnumerable<System.Type> knownTypes;

        public MetadataService(IServiceClient<IUIHostService> uiHostService, bool cachingEnabled, IEnumerable<System.Type> knownTypes)
        {
            this.uiHostService = uiHostService;
            this.cachingEnabled = cachingEnabled;
            this.knownTypes = knownTypes ?? Enumerable.Empty<System.Type>();
        }

        public Task<MetadataResponseMessage> GetMetadata(MetadataRequestMessage request)
        {
            // Union drops duplicates, so a type that is passed in and is also in KnownTypes is
            // listed once.
            var types = KnownTypes.Union(knownTypes).ToList();
            MetadataResponseMessage response;

            // The cache is consulted only when caching is on and the caller has not asked for
            // fresh data. A null from the cache falls through to the host call.
            if (!request.NonCachedDataRequired && cachingEnabled)
            {
                response = GetResponseFromCache(request);

                if (response != null)
                {
                    // AnyDataCached tells the caller that the answer came from disk, not from the
                    // host.
                    response.AnyDataCached = true;
                    return Task.FromResult(response);
                }
            }

            // The request travels inside a RelayMessage tagged with the caller's correlation id,
            // the current UTC time and this class's full name as its origin.
            var relayMessage = new RelayMessage
            {
                CorrelationId = request.CorrelationId,
                CreationTime = DateTime.UtcNow,
                Origin = GetType().FullName
            };

            relayMessage.AddMessage(request, types);

            // The host call completes before this line returns. The relay message goes out as a
            // Base64 string, and the Base64 reply is decoded back into a relay message from which
            // the MetadataResponseMessage is taken, all with the same type list.
            response = RelayMessage.FromBase64String(uiHostService.Call(service => service.GetOperationMetadata(new GetOperationMetadataRequest {Request = relayMessage.ToBase64String(types)}))
                .Response, types).GetMessage<MetadataResponseMessage>(types);

            // Failed responses are not cached, so a later request asks the host again. Successful
            // ones are stored as Base64 of their data contract XML, the form GetResponseFromCache
            // decodes.
            if (cachingEnabled && !response.HasFailed)
            {
                var serializer = new DataContractSerializer(typeof(MetadataResponseMessage), types);

                using (var ms = new MemoryStream())
                {
                    serializer.WriteObject(ms, response);
                    AddResponseToCache(request, Convert.ToBase64String(ms.ToArray()));
                }
            }

            return Task.FromResult(response);
        }

        /// <summary>
        /// Writes one cached response into a folder named by the connector id as 32 hex digits
        /// without dashes. Any exception is swallowed, so a cache failure never fails the metadata
        /// call.
        /// </summary>
        private void AddResponseToCache(MetadataRequestMessage request, string responseResponse)
        {
            try
            {
                var connectorPath = Path.Combine(Environment.CurrentDirectory, request.ConnectorId.ToString("n"));

                if (!Directory.Exists(connectorPath))
                {
                    Directory.CreateDirectory(connectorPath);
                }

                // File names depend on the request type: GetRootNodes.txt, C_ plus the container
                // for child nodes, O_ plus the container for operations, the bare operation
                // identifier for parameters, and ServiceInfo.txt.
                switch (request.RequestType)
                {
                    case MetadataType.RootNodes:
                        File.WriteAllText(Path.Combine(connectorPath, "GetRootNodes.txt"), responseResponse);
                        break;
                    case MetadataType.ChildNodes:

                        var cpr = request.Request as GetChildContainersRequest;

                        // With no identifier the file name would be shared by every such request,
                        // and one holding a path would be written outside the connector folder, so
                        // nothing is written.
                        if (!NamesACacheFile(cpr?.ContainerIdentifier))
                        {
                            return;
                        }

                        File.WriteAllText(Path.Combine(connectorPath, $"C_{cpr.ContainerIdentifier}.txt"), responseResponse);
                        break;
                    case MetadataType.Operations:

                        var rr = request.Request as GetOperationsRequest;

                        if (!NamesACacheFile(rr?.ContainerIdentifier))
                        {
                            return;
                        }

                        File.WriteAllText(Path.Combine(connectorPath, $"O_{rr.ContainerIdentifier}.txt"), responseResponse);

                        break;
                    case MetadataType.Parameters:

                        var sr = request.Request as GetParametersRequest;

                        if (!NamesACacheFile(sr?.OperationIdentifier))
                        {
                            return;
                        }

                        File.WriteAllText(Path.Combine(connectorPath, $"{sr.OperationIdentifier}.txt"), responseResponse);

                        break;
                    case MetadataType.Misc:

                        var cr = request.Request as WrappedMiscOperationRequest;

                        // Among Misc requests, only service information is cached.
                        if (cr?.Request is GetConnectorServiceInformationRequest)
                        {
                            File.WriteAllText(Path.Combine(connectorPath, "ServiceInfo.txt"), responseResponse);
                            break;
                        }

                        break;
                    default:
                        // This throw is caught below, so an unknown request type just skips
                        // caching.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch
            {
                // Just don't blow-up
            }
        }

        /// <summary>
        /// True when the identifier is set and is a bare file name, so the cache file it names is
        /// its own and stays in the connector folder.
        /// </summary>
        private static bool NamesACacheFile(string identifier)
        {
            return !string.IsNullOrEmpty(identifier) && Path.GetFileName(identifier) == identifier;
        }

        /// <summary>
        /// Returns the cached response or null. Any exception, such as a missing file or unreadable
        /// content, becomes null, which makes GetMetadata ask the host.
        /// </summary>
        private MetadataResponseMessage GetResponseFromCache(MetadataRequestMessage request)
        {
            try
            {
                var path = Path.Combine(Environment.CurrentDirectory, request.ConnectorId.ToString("n"));
                var responseData = string.Empty;

                switch (request.RequestType)
                {
                    case MetadataType.RootNodes:
                        responseData = File.ReadAllText(Path.Combine(path, "GetRootNodes.txt"));
                        break;
                    case MetadataType.ChildNodes:
                        // With a null identifier this looks for C_.txt, which AddResponseToCache
                        // never writes, so the read fails and null is returned.
                        responseData = File.ReadAllText(Path.Combine(path, $"C_{(request.Request as GetChildContainersRequest)?.ContainerIdentifier}.txt"));
                        break;
                    case MetadataType.Operations:
                        responseData = File.ReadAllText(Path.Combine(path, $"O_{(request.Request as GetOperationsRequest)?.ContainerIdentifier}.txt"));
                        break;
                    case MetadataType.Parameters:
                        responseData = File.ReadAllText(Path.Combine(path, $"{(request.Request as GetParametersRequest)?.OperationIdentifier}.txt"));
                        break;
                    case MetadataType.Misc:

                        var cr = request.Request as WrappedMiscOperationRequest;

                        if (cr?.Request is GetConnectorServiceInformationRequest)
                        {
                            var fileInfo = new FileInfo(Path.Combine(path, "ServiceInfo.txt"));

                            // Service information expires by local time: a file last written 7 or
                            // more days ago is ignored and the host is asked again, while one
                            // written 6.5 days ago is still used.
                            if (fileInfo.Exists && (DateTime.Now - fileInfo.LastWriteTime).TotalDays < 7)
                            {
                                responseData = File.ReadAllText(fileInfo.FullName);
                                break;
                            }
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The stored Base64 is decoded and read back with KnownTypes plus the injected
                // types, as GetMetadata wrote it. Anything that is not a MetadataResponseMessage
                // comes back null through the as cast.
                var data = Convert.FromBase64String(responseData);
                return new DataContractSerializer(typeof(MetadataResponseMessage), KnownTypes.Union(knownTypes)).ReadObject(new MemoryStream(data)) as MetadataResponseMessage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// These types are always included in serialization, so service information requests and
        /// responses can pass through both the relay and the cache.
        /// </summary>
        public static IEnumerable<System.Type> KnownTypes
        {
            get
            {
                yield return typeof(GetConnectorServiceInformationRequest);
                yield return typeof(GetConnectorServiceInformationResponse);
            }
        }
    }
}
