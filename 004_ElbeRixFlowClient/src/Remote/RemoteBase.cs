using System;
using ElbeRix.Framework.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json.BackwordCompatibility;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Flow.Client.Remote
{
    public abstract class RemoteBase
    {
        private ISerializer Serializer { get; set; }
        protected IRemoteChannel RemoteChannel { get; private set; }

        protected RemoteBase(IRemoteChannel remoteChannel, ISerializer serializer)
        {
            Serializer = serializer;
            RemoteChannel = remoteChannel;
        }

        protected FlowServerResponse<T> Get<T>(string apiMethod, Dictionary<string, string> parameters)
        {
            using (RemoteResponse remoteResponse = RemoteChannel.Get(apiMethod, AddLogRequestOption(parameters)))
            {
                return DeserializeResponse<FlowServerResponse<T>>(remoteResponse);
            }
        }

        protected FlowServerVoidResponse Get(string apiMethod, Dictionary<string, string> parameters)
        {
            using (RemoteResponse remoteResponse = RemoteChannel.Get(apiMethod, AddLogRequestOption(parameters)))
            {
                FlowServerResponse<string> flowResponse = DeserializeResponse<FlowServerResponse<string>>(remoteResponse);

                return flowResponse.IsSuccess ? new FlowServerVoidResponse() : new FlowServerVoidResponse(flowResponse.Failure);
            }
        }

        protected FlowServerResponse<T> PostSerialized<T>(string apiMethod, Dictionary<string, string> parameters, object postedObject)
        {
            using (RemoteResponse remoteResponse = RemoteChannel.Post(apiMethod, AddLogRequestOption(parameters), requestStream => Serializer.Serialize(postedObject, requestStream)))
            {
                return DeserializeResponse<FlowServerResponse<T>>(remoteResponse);
            }
        }

        protected FlowServerVoidResponse PostSerialized(string apiMethod, Dictionary<string, string> parameters, object postedObject)
        {
            using (RemoteResponse remoteResponse = RemoteChannel.Post(apiMethod, AddLogRequestOption(parameters), requestStream => Serializer.Serialize(postedObject, requestStream)))
            {
                FlowServerResponse<string> flowResponse = DeserializeResponse<FlowServerResponse<string>>(remoteResponse);

                return flowResponse.IsSuccess ? new FlowServerVoidResponse() : new FlowServerVoidResponse(flowResponse.Failure);
            }
        }

        protected FlowServerResponse<T> Post<T>(string apiMethod, Dictionary<string, string> parameters, Action<System.IO.Stream> writeRequestData)
        {
            using (var remoteResponse = RemoteChannel.Post(apiMethod, AddLogRequestOption(parameters), writeRequestData))
            {
                return DeserializeResponse<FlowServerResponse<T>>(remoteResponse);
            }
        }

        protected FlowServerVoidResponse Post(string apiMethod, Dictionary<string, string> parameters, Action<System.IO.Stream> writeRequestData)
        {
            using (var remoteResponse = RemoteChannel.Post(apiMethod, AddLogRequestOption(parameters), writeRequestData))
            {
                FlowServerResponse<string> flowResponse = DeserializeResponse<FlowServerResponse<string>>(remoteResponse);

                return flowResponse.IsSuccess ? new FlowServerVoidResponse() : new FlowServerVoidResponse(flowResponse.Failure);
            }
        }

        protected T DeserializeResponse<T>(RemoteResponse response)
        {
            if (GetMeasurementNetworkOption() == TimeMeasurementNetworkOption.Full)
            {
                return NcResolver.SerializerWithObjectTypeNameHandling.Deserialize<T>(response.ResponseBody);
            }
            return BcSerializer.Deserialize<T>(response.ResponseBody);
        }

        private static Dictionary<string, string> AddLogRequestOption(Dictionary<string, string> parameters)
        {
            if (parameters == null)
                parameters = new Dictionary<string, string>();

            parameters.Add("TIME_MEASUREMENT_NETWORK_OPTION", GetMeasurementNetworkOption().ToString());

            return parameters;
        }

        private static TimeMeasurementNetworkOption GetMeasurementNetworkOption()
        {
            return DiagnosticConfiguration.EnableDiagnosticLog ? TimeMeasurementNetworkOption.Full : TimeMeasurementNetworkOption.Minimal;
        }
    }
}
