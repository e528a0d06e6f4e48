/*
 * Defines a script module whose body is source text in the scripting language, with the submodules
 * Network, Environment, User, Settings, Client and WorkItems. Each public function wraps a private
 * binding made by provide, which takes a function type and a string key such as
 * 'Network.getStatus'. BuiltInScriptModules passes a provider's Provide callback when it builds
 * the runtime module from this one. Network status, connection type, theme and client type are
 * typed as unions of string literals generated from the DeviceSessionInfoValues lists, so those
 * lists decide which values scripts see in the types.
 */
using Engine.Scripting2.Lib;
using Engine.Scripting2.Lib.Util;

namespace ElbeRix.Flow.Engine.Scripting;

/// <summary>
/// The context goes to the InLanguageModule base, which gets the module's name and source text
/// through the two overrides below.
/// </summary>
public class DeviceSessionInfoModule(ModuleContext context) : InLanguageModule(context)
{
    /// <summary>
    /// Public because BuiltInScriptModules registers this module under this same key in both its
    /// runtime and typing registries.
    /// </summary>
    public const string ModuleName = "DeviceSessionInfo";

    protected override string Name => ModuleName;
    protected override string Source => ModuleSource;

    /// <summary>
    /// Quotes each literal and joins them with a bar, so the list a, b becomes the text 'a' | 'b',
    /// which is spliced into a provide type as a union type.
    /// </summary>
    private static string Union(IEnumerable<string> literals) => string.Join(" | ", literals.Select(l => $"'{l}'"));

    /// <summary>
    /// Static readonly, so the text is built once for the type, before the field is first read. In
    /// the $$ raw string only double braces interpolate, so the single braces of module bodies stay
    /// literal. Every provide key is the submodule name, a dot and the binding name without its
    /// underscore. Functions declared as (): =&gt; carry no return annotation; their union type
    /// appears only on the binding they call. isOnline, isEdge and isCloud compare against fixed
    /// literals, so any provider value other than 'online', 'edge' or 'cloud' makes them false.
    /// </summary>
    private static readonly string ModuleSource =
        $$"""
        module Network {
            private let _getStatus         = provide<() -> {{Union(DeviceSessionInfoValues.NetworkStatus.All)}}>('Network.getStatus');
            private let _getConnectionType = provide<() -> {{Union(DeviceSessionInfoValues.ConnectionType.All)}}>('Network.getConnectionType');
            private let _getOnlineDuration = provide<() -> number>('Network.getOnlineDuration');

            /** Returns 'online' if the device currently has network access, otherwise 'offline'. */
            function getStatus(): => _getStatus()

            /** Returns true if the device currently has network access. */
            function isOnline(): boolean => _getStatus() == 'online'

            /**
                Returns how the device is connected, e.g. to avoid large transfers on 'cellular'.
                When several connections are active the fastest one is returned (ethernet, wifi, cellular, bluetooth).
                'unknown' means connected, but the platform cannot tell how (e.g. in a browser).
            */
            function getConnectionType(): => _getConnectionType()

            /**
                Returns the number of seconds the device has been continuously online, or 0 when offline.
                If the device was already online when the client started, it is measured from client start.
                Switching connection, e.g. from wifi to cellular, restarts the count. Some devices keep the
                previous connection active for a while, and then the count restarts only once it is dropped.
            */
            function getOnlineDuration(): number => _getOnlineDuration()
        }

        module Environment {
            private let _getName = provide<() -> text>('Environment.getName');
            private let _getType = provide<() -> text>('Environment.getType');
            private let _getKind = provide<() -> text>('Environment.getKind');

            /** Returns the name of the environment the client is signed in to. */
            function getName(): text => _getName()

            /** Returns the type of the environment the client is signed in to. */
            function getType(): text => _getType()

            /** Returns true if the environment the client is signed in to is hosted on an Edge server. */
            function isEdge(): boolean => _getKind() == 'edge'

            /** Returns true if the environment the client is signed in to is hosted in the cloud. */
            function isCloud(): boolean => _getKind() == 'cloud'
        }

        module User {
            private let _getName  = provide<() -> text>('User.getName');
            private let _getEmail = provide<() -> text>('User.getEmail');

            /** Returns the name of the signed-in user. */
            function getName(): text => _getName()

            /** Returns the email of the signed-in user. */
            function getEmail(): text => _getEmail()
        }

        module Settings {
            private let _getTheme        = provide<() -> {{Union(DeviceSessionInfoValues.Theme.All)}}>('Settings.getTheme');
            private let _getLanguageCode = provide<() -> text>('Settings.getLanguageCode');

            /** Returns the theme the client is using. */
            function getTheme(): => _getTheme()

            /** Returns the language code of the client, e.g. 'en' or 'sv'. */
            function getLanguageCode(): text => _getLanguageCode()
        }

        module Client {
            private let _getType    = provide<() -> {{Union(DeviceSessionInfoValues.ClientType.All)}}>('Client.getType');
            private let _getVersion = provide<() -> text>('Client.getVersion');
            private let _getFlowScriptVersion = provide<() -> text>('Client.getFlowScriptVersion');

            /** Returns the type of client running the application. */
            function getType(): => _getType()

            /** Returns the version of the client. */
            function getVersion(): text => _getVersion()

            /** Returns the FlowScript version of the client. */
            function getFlowScriptVersion(): text => _getFlowScriptVersion()
        }

        module WorkItems {
            private let _getPendingCount = provide<() -> number>('WorkItems.getPendingCount');
            private let _getErrorCount   = provide<() -> number>('WorkItems.getErrorCount');
            private let _isSyncing       = provide<() -> boolean>('WorkItems.isSyncing');

            /** Returns the number of work items on this device that have not been synced yet, including any syncing right now. */
            function getPendingCount(): number => _getPendingCount()

            /** Returns the number of work items on this device that failed to sync and must be retried or skipped. */
            function getErrorCount(): number => _getErrorCount()

            /** Returns true while work items on this device are being synced. */
            function isSyncing(): boolean => _isSyncing()
        }
        """;
}
