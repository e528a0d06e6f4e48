/*
 * Groups the allowed string values for device and session information into nested classes. Each
 * class except EnvironmentKind has an internal All array built from its own constants.
 */
namespace ElbeRix.Flow.Engine.Scripting;

public static class DeviceSessionInfoValues
{
	public static class NetworkStatus
	{
		public const string Offline = "offline";
		public const string Online = "online";

		/// <summary>
		/// The All arrays list the constants by reference, so a new constant must also be added
		/// here or it will be missing from All.
		/// </summary>
		internal static readonly string[] All = [Offline, Online];
	}

	public static class ConnectionType
	{
		public const string None = "none";
		public const string WiFi = "wifi";
		public const string Cellular = "cellular";
		public const string Ethernet = "ethernet";
		public const string Bluetooth = "bluetooth";
		public const string Unknown = "unknown";

		internal static readonly string[] All = [None, WiFi, Cellular, Ethernet, Bluetooth, Unknown];
	}

	public static class ClientType
	{
		public const string Android = "Android";
		public const string iOS = "iOS";
		public const string Windows = "Windows";
		public const string MacOS = "MacOS";
		public const string Web = "Web";
		public const string Portal = "Portal";
		public const string Automation = "Automation";

		/// <summary>
		/// These seven strings are the same as ClientTypeExtensions.ToName's outputs, including
		/// "MacOS" rather than "Mac".
		/// </summary>
		internal static readonly string[] All = [Android, iOS, Windows, MacOS, Web, Portal, Automation];
	}

	public static class Theme
	{
		/// <summary>
		/// These values are lowercase, while ClientThemeExtensions.ToName returns "Light" and
		/// "Dark", so comparing the two needs case handling.
		/// </summary>
		public const string Light = "light";
		public const string Dark = "dark";

		internal static readonly string[] All = [Light, Dark];
	}

	public static class EnvironmentKind
	{
		public const string Cloud = "cloud";
		public const string Edge = "edge";
	}
}
