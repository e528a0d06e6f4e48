using System;

namespace ElbeRix.Flow.Client.Remote.Default
{
	/// <summary>
	/// A channel provider using http.
	/// </summary>
	public class WebChannelProvider : IRemoteChannelProvider
	{
		/// <summary>
		/// Creates a remote channel.
		/// </summary>
		/// <param name="serverAddress">The server address.</param>
		/// <param name="forcePostParametersAsHeaders">Indicates whether this channel should send the POST parameters as request headers.</param>
		/// <returns>The remote channel.</returns>
		public IRemoteChannel CreateRemoteChannel(String serverAddress, Boolean forcePostParametersAsHeaders = false)
		{
			// Every channel gets a fixed 100-second timeout.
			return new WebHttpRemoteChannel(serverAddress, TimeSpan.FromSeconds(100.0f), forcePostParametersAsHeaders);
		}
	}
}
