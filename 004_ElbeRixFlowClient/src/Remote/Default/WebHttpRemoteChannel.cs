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
		public WebHttpRemoteChannel(String serverAddress, TimeSpan timeout)
			: base(serverAddress, timeout, null)
		{
		}
	}
}
