using ElbeRix.Framework.ErrorHandling;
using System;

namespace ElbeRix.Flow.Client.Remote.Default
{
	/// <summary>
	/// A remote channel using http.
	/// </summary>
	public class WebHttpRemoteChannel : HttpRemoteChannel
	{
		/// <summary>
		/// Initializes a new channel.
		/// </summary>
		/// <param name="serverAddress">The server address.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="forcePostParametersAsHeaders">Indicates whether this channel should send the POST parameters as request headers.</param>
		public WebHttpRemoteChannel(String serverAddress, TimeSpan timeout, Boolean forcePostParametersAsHeaders = false)
			: base(serverAddress, timeout, null, forcePostParametersAsHeaders)
		{
		}
	}
}
