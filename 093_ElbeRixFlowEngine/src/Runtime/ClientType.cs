/*
 * Seven client kinds with values 0 to 6. WebBrowser is an alias for Web (2), and DesktopAgent has
 * the value 7.
 */
namespace ElbeRix.Flow.Engine.Runtime;

public enum ClientType
{
	Android,
	iOS,
	Web,
	Portal,
	Windows,
	Mac,
	Automation,
	WebBrowser = Web,
	DesktopAgent = 7
}
