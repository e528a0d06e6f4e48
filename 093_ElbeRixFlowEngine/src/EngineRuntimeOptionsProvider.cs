using Engine.Scripting2.Runtime;
using Engine.Scripting2.Runtime.Lib.Cryptography;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine;

/// <summary>
/// Builds <see cref="RuntimeOptions"/> for the flow engine, wiring the cryptography provider
/// and a dedicated flow script local storage into the scripting runtime.
/// </summary>
public sealed class EngineRuntimeOptionsProvider
{
    private readonly ICryptographyProvider _cryptographyProvider;
    private readonly IFlowScriptLocalStorageProvider _flowScriptLocalStorageProvider;
    private readonly Lazy<BuiltInScriptModules> _builtInModules;

    /// <summary>
    /// Creates a provider of engine runtime options bound to the provided crypto/storage providers.
    /// </summary>
    public EngineRuntimeOptionsProvider(
        ICryptographyProvider cryptographyProvider,
        IFlowScriptLocalStorageProvider flowScriptLocalStorageProvider,
        IDeviceSessionInfoModuleProvider deviceSessionInfoProvider)
    {
        _cryptographyProvider = cryptographyProvider;
        _flowScriptLocalStorageProvider = flowScriptLocalStorageProvider;
        // Lazy defers building the modules until first requested, and the result is then reused
        // for every call on this provider.
        _builtInModules = new Lazy<BuiltInScriptModules>(() =>
            BuiltInScriptModules.Create(deviceSessionInfoProvider));
    }

    /// <summary>
    /// Creates base runtime options with flow-specific services configured.
    /// </summary>
    public RuntimeOptions CreateRuntimeOptions()
    {
        // A fresh local storage is created on every call, so each set of runtime options gets its
        // own storage instance.
        var runtimeOptions = RuntimeOptions.Default
            .WithCryptographyProvider(_cryptographyProvider)
            .WithLocalStorage(_flowScriptLocalStorageProvider.CreateFlowScriptLocalStorage());

        return runtimeOptions;
    }

    /// <summary>Returns the built-in script modules available to the scripting engine, created on first use.</summary>
    public BuiltInScriptModules GetBuiltInModules() => _builtInModules.Value;
}
