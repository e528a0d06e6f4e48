/*
 * Implements ISettingsViewMutator by forwarding Clear to the injected
 * IFlowScriptLocalStorageProvider. The bridge keeps no state of its own, and the call completes
 * only when the provider's Clear finishes.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.Settings;

public class SettingsViewBridge : ISettingsViewMutator
{
    private readonly IFlowScriptLocalStorageProvider _flowScriptLocalStorageProvider;

    public SettingsViewBridge(IFlowScriptLocalStorageProvider flowScriptLocalStorageProvider)
    {
        _flowScriptLocalStorageProvider = flowScriptLocalStorageProvider;
    }

    public async ValueTask Clear()
    {
        await _flowScriptLocalStorageProvider.Clear();
    }
}
