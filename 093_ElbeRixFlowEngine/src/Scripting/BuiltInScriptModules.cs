/*
 * Pairs a runtime registry of script module values with a typing registry of module symbols, both
 * keyed by module name. Create fills both from one DeviceSessionInfoModule instance, so the
 * runtime module and its type view come from the same definition. Runtime calls are routed to the
 * provider's Provide callback, and Empty holds no modules at all.
 */
using Engine.Scripting2;
using Engine.Scripting2.Lib;
using Engine.Scripting2.Runtime;
using Engine.Scripting2.Typing;

namespace ElbeRix.Flow.Engine.Scripting;

public sealed record BuiltInScriptModules(
    IEnvironment<IModule<Value>> Runtime,
    IEnvironment<IModule<Symbol>> Typing)
{
    /// <summary>
    /// Creates a registry populated with the standard built-in modules, with access to the
    /// device session bridge for the <c>DeviceSessionInfo</c> module.
    /// </summary>
    public static BuiltInScriptModules Create(IDeviceSessionInfoModuleProvider deviceSessionInfoProvider)
    {
        var deviceSessionInfo = new DeviceSessionInfoModule(global::Engine.Scripting2.Lib.Globals.Instance.ModuleContext);

        // Both registries use the same ModuleName key, so one name resolves in each of them.
        var runtime = new DictionaryEnvironment<IModule<Value>>(new Dictionary<string, IModule<Value>>
        {
            [DeviceSessionInfoModule.ModuleName] = deviceSessionInfo.ToRuntimeModule(deviceSessionInfoProvider.Provide)
        }, true);

        var typing = new DictionaryEnvironment<IModule<Symbol>>(new Dictionary<string, IModule<Symbol>>
        {
            [DeviceSessionInfoModule.ModuleName] = deviceSessionInfo.Module
        }, true);

        return new BuiltInScriptModules(runtime, typing);
    }

    public static BuiltInScriptModules Empty { get; } = new(EmptyEnvironment<IModule<Value>>.Instance,
        EmptyEnvironment<IModule<Symbol>>.Instance);
}
