/*
 * Extends IRemoteChannel with task-based GET and POST. PostAsync takes a callback that writes the
 * request body into the supplied stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;

namespace ElbeRix.Flow.Client.Remote
{
    public interface IAsyncRemoteChannel : IRemoteChannel
    {
        Task<RemoteResponse> GetAsync(string apiMethod, Dictionary<string, string> parameters);
        Task<RemoteResponse> PostAsync(string apiMethod, Dictionary<string, string> parameters, Action<Stream> writeRequestData);
    }
}
