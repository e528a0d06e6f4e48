/*
 * Turns a ClientType into a display name, with Mac shown as "MacOS" and values without an arm
 * shown as "Unknown Device".
 */
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Context;

public static class ClientTypeExtensions
{
	public static string ToName(this ClientType clientType)
	{
		// WebBrowser has the same value as Web, so it takes the Web arm and yields "Web". The
		// seven named outputs are the same strings as in DeviceSessionInfoValues.ClientType.
		return clientType switch {
			ClientType.Android => "Android",
			ClientType.iOS => "iOS",
			ClientType.Windows => "Windows",
			ClientType.Mac => "MacOS",
			ClientType.Web => "Web",
			ClientType.Portal => "Portal",
			ClientType.Automation => "Automation",
			_ => "Unknown Device",
		};
	}
}
