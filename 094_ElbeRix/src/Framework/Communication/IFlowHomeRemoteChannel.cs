/*
 * Posts to a named API method, with the caller writing the request body into a stream.
 */
using System;
using System.IO;

namespace ElbeRix.Framework.Communication
{
    public interface IFlowHomeRemoteChannel
    {
        RemoteResponse Post(string apiMethod, Action<Stream> writeRequestData);
    }
}
