/*
 * Wraps an asynchronous remote channel so that derived classes can make GET and POST calls and get
 * back responses deserialized as FlowServerResponse of a chosen payload type.
 */
namespace ElbeRix.Flow.Client.Admin.Remote
{
    using ElbeRix.Flow.Client.Remote;
    using ElbeRix.Flow.Communication;
    using ElbeRix.Framework.Communication;
    using ElbeRix.Framework.DotNet.Communication;
    using ElbeRix.Framework.Serialization;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    public class AsyncRemoteBase : RemoteBase
    {
        public IAsyncRemoteChannel RemoteAsyncChannel { get; }

        /// <summary>
        /// The same channel object goes to the base class and is also kept here under its async
        /// interface, which the methods below need to call GetAsync and PostAsync.
        /// </summary>
        protected AsyncRemoteBase(IAsyncRemoteChannel remoteChannel, ISerializer serializer) : base(remoteChannel, serializer)
        {
            RemoteAsyncChannel = remoteChannel;
        }

        protected async Task<FlowServerResponse<T>> GetAsync<T>(string apiMethod, Dictionary<string, string> parameters)
        {
            // Parameters pass through AddLogRequestOption before the call, and the response is
            // deserialized inside the using block, before it is disposed.
            using (RemoteResponse response = await RemoteAsyncChannel.GetAsync(apiMethod, AddLogRequestOption(parameters)))
            {
                return DeserializeResponse<FlowServerResponse<T>>(response);
            }
        }

        /// <summary>
        /// writeRequestData is passed unchanged to the channel as the Stream callback for the
        /// request body.
        /// </summary>
        protected async Task<FlowServerResponse<T>> PostAsync<T>(string apiMethod, Dictionary<string, string> parameters, Action<Stream> writeRequestData)
        {
            using (RemoteResponse response = await RemoteAsyncChannel.PostAsync(apiMethod, AddLogRequestOption(parameters), writeRequestData))
            {
                return DeserializeResponse<FlowServerResponse<T>>(response);
            }
        }
    }
}
