/*
 * Base for remote clients that call server API methods over an IRemoteChannel and turn each reply
 * into a FlowServerResponse. Every request gets a copy of its parameters with a
 * TIME_MEASUREMENT_NETWORK_OPTION entry added, and that same option, taken from the diagnostic
 * configuration, chooses which deserializer reads the reply. Typed calls return the deserialized
 * response. Void variants read the reply as FlowServerResponse<string> and keep only its success
 * or its failure. Each RemoteResponse is disposed once its body has been read.
 */
using System;
using ElbeRix.Framework.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.BackwordCompatibility;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.Remote
{
    public abstract class RemoteBase
    {
        /// <summary>
        /// Serializer is used only for outgoing bodies; replies are read through
        /// DeserializeResponse instead.
        /// </summary>
        protected ISerializer Serializer { get; private set; }
        private IDiagnosticConfiguration DiagnosticConfiguration { get; set; }
        protected IRemoteChannel RemoteChannel { get; private set; }

        protected RemoteBase(IRemoteChannel remoteChannel, ISerializer serializer, IDiagnosticConfiguration diagnosticConfiguration)
        {
            Serializer = serializer;
            RemoteChannel = remoteChannel;
            DiagnosticConfiguration = diagnosticConfiguration;
        }

        /// <summary>
        /// The cancellation token is not passed to the channel: WaitAsync only stops waiting for
        /// the call, while the timeout goes to the channel itself.
        /// </summary>
        protected async Task<FlowServerResponse<T>> Get<T>(string apiMethod, IDictionary<string, string> parameters, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            using (RemoteResponse remoteResponse = await RemoteChannel.Get(apiMethod, AddLogRequestOption(parameters), timeout).WaitAsync(cancellationToken))
            {
                return DeserializeResponse<FlowServerResponse<T>>(remoteResponse);
            }
        }

        protected async Task<FlowServerVoidResponse> Get(string apiMethod, IDictionary<string, string> parameters, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            using (RemoteResponse remoteResponse = await RemoteChannel.Get(apiMethod, AddLogRequestOption(parameters), timeout).WaitAsync(cancellationToken))
            {
                // The body is read as a string response so that its payload can be dropped; only
                // IsSuccess and Failure carry over into the void response.
                FlowServerResponse<string> flowResponse = DeserializeResponse<FlowServerResponse<string>>(remoteResponse);

                return flowResponse.IsSuccess ? new FlowServerVoidResponse() : new FlowServerVoidResponse(flowResponse.Failure);
            }
        }

        protected Task<FlowServerResponse<T>> PostSerialized<T>(string apiMethod, IDictionary<string, string> parameters, object postedObject, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            // Serialize is synchronous, so WriteSerialized writes the whole object into the
            // request stream and then returns an already completed task.
            return Post<T>(apiMethod, parameters, requestStream => WriteSerialized(postedObject, requestStream), timeout, cancellationToken);
        }

        protected async Task<FlowServerVoidResponse> PostSerialized(string apiMethod, IDictionary<string, string> parameters, object postedObject, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            FlowServerResponse<string> flowResponse = await PostSerialized<string>(apiMethod, parameters, postedObject, timeout, cancellationToken);

            return flowResponse.IsSuccess ? new FlowServerVoidResponse() : new FlowServerVoidResponse(flowResponse.Failure);
        }

        protected async Task<FlowServerResponse<T>> Post<T>(string apiMethod, IDictionary<string, string> parameters, Func<Stream, Task> writeRequestData, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            using (var remoteResponse = await RemoteChannel.Post(apiMethod, AddLogRequestOption(parameters), writeRequestData, timeout).WaitAsync(cancellationToken))
            {
                return DeserializeResponse<FlowServerResponse<T>>(remoteResponse);
            }
        }

        protected async Task<FlowServerVoidResponse> PostAsync(string apiMethod, IDictionary<string, string> parameters, Func<Stream, ValueTask> writeRequestData, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            // The lambda adapts the ValueTask writer to the Func<Stream, Task> that Post expects.
            FlowServerResponse<string> flowResponse = await Post<string>(apiMethod, parameters, async requestStream => await writeRequestData(requestStream), timeout, cancellationToken);

            return flowResponse.IsSuccess ? new FlowServerVoidResponse() : new FlowServerVoidResponse(flowResponse.Failure);
        }

        protected async ValueTask<FlowServerResponse<T>> PostAsync<T>(string apiMethod, IDictionary<string, string> parameters, Func<Stream, ValueTask> writeRequestData, TimeSpan? timeout = null, CancellationToken cancellationToken = default)
        {
            return await Post<T>(apiMethod, parameters, async requestStream => await writeRequestData(requestStream), timeout, cancellationToken);
        }

        /// <summary>
        /// Picks the reader from the current diagnostic setting. With the diagnostic log on, a new
        /// JsonDotNetSerializerWithObjectTypeNameHandling is built for each call; otherwise
        /// BcSerializer reads the body.
        /// </summary>
        protected T DeserializeResponse<T>(RemoteResponse response)
        {
            if (GetMeasurementNetworkOption() == TimeMeasurementNetworkOption.Full)
            {
                return new JsonDotNetSerializerWithObjectTypeNameHandling().Deserialize<T>(response.ResponseBody);
            }
            return BcSerializer.Deserialize<T>(response.ResponseBody);
        }

        private Task WriteSerialized(object postedObject, Stream requestStream)
        {
            Serializer.Serialize(postedObject, requestStream);
            return Task.CompletedTask;
        }

        private Dictionary<string, string> AddLogRequestOption(IDictionary<string, string> parameters)
        {
            // A copy, so the caller's dictionary is not changed.
            var withOption = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);

            // Dictionary.Add throws if the key is already present, so callers must not pass
            // TIME_MEASUREMENT_NETWORK_OPTION themselves. A null parameters argument yields a
            // dictionary holding just this entry.
            withOption.Add("TIME_MEASUREMENT_NETWORK_OPTION", GetMeasurementNetworkOption().ToString());

            return withOption;
        }

        private TimeMeasurementNetworkOption GetMeasurementNetworkOption()
        {
            // Returns Full when EnableDiagnosticLog is set and None otherwise. The value is sent
            // as text through ToString, and it also selects the deserializer in
            // DeserializeResponse.
            return DiagnosticConfiguration.EnableDiagnosticLog ? TimeMeasurementNetworkOption.Full : TimeMeasurementNetworkOption.None;
        }
    }
}
