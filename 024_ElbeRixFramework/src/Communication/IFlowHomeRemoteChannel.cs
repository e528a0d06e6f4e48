using System;
using System.IO;

namespace ElbeRix.Framework.Communication {

	/// <summary>
	/// Interface for FlowHome's remote service.
	/// </summary>
	public interface IFlowHomeRemoteChannel {
		/// <summary>
		/// Performs a POST-call to the web service's API.
		/// </summary>
		/// <param name="apiMethod">The api to use (the part behind the '/api/' part of the URL)</param>
		/// <param name="writeRequestData">The callback that writes the actual request into the outgoing stream</param>
		/// <returns>The result from the service</returns>
		RemoteResponse Post(string apiMethod, Action<Stream> writeRequestData);
	}
}
