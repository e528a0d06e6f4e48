/*
 * A provider creates a channel bound to one server address; the channel calls named API methods by
 * GET or POST with string parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Framework.Communication
{
	public interface IRemoteChannel
	{
		RemoteResponse Get(string apiMethod, Dictionary<string, string> parameters);
		/// <summary>
		/// The caller supplies the request body by writing it into the stream handed to this
		/// callback.
		/// </summary>
		RemoteResponse Post(string apiMethod, Dictionary<string, string> parameters, Action<Stream> writeRequestData);
	}
	public interface IRemoteChannelProvider
	{
		IRemoteChannel CreateRemoteChannel(string serverAddress);
	}
}
