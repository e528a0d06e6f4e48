/*
 * Two suffix strings, one for the portal and one for the web client.
 */
namespace ElbeRix.Framework.Predefined
{
	public static class DeviceIdSuffixes
	{
		public const string PORTAL = "Portal";
		public const string WEB_CLIENT = "WebClient";
	}
}
