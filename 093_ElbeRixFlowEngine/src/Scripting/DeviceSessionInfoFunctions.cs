/*
 * Names the device and session information functions as "Group.function" strings. There are
 * sixteen names in six groups: Network, Environment, User, Settings, Client and WorkItems. Because
 * the names are constants, renaming one changes the string that callers match on.
 */
namespace ElbeRix.Flow.Engine.Scripting;

public static class DeviceSessionInfoFunctions
{
	/// <summary>
	/// The part before the dot is the group, and the part after it is a camelCase function, for
	/// example "Network.getStatus".
	/// </summary>
	public const string NetworkGetStatus = "Network.getStatus";
	public const string NetworkGetConnectionType = "Network.getConnectionType";
	public const string NetworkGetOnlineDuration = "Network.getOnlineDuration";
	public const string EnvironmentGetName = "Environment.getName";
	public const string EnvironmentGetType = "Environment.getType";
	public const string EnvironmentGetKind = "Environment.getKind";
	public const string UserGetName = "User.getName";
	public const string UserGetEmail = "User.getEmail";
	public const string SettingsGetTheme = "Settings.getTheme";
	public const string SettingsGetLanguageCode = "Settings.getLanguageCode";
	public const string ClientGetType = "Client.getType";
	public const string ClientGetVersion = "Client.getVersion";
	public const string ClientGetFlowScriptVersion = "Client.getFlowScriptVersion";
	public const string WorkItemsGetPendingCount = "WorkItems.getPendingCount";
	public const string WorkItemsGetErrorCount = "WorkItems.getErrorCount";
	public const string WorkItemsIsSyncing = "WorkItems.isSyncing";
}
