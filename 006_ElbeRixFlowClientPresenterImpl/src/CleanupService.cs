/*
 * Wipes the client's local state, including caches, stored scripts, logos, library items, inbox
 * data, queued executions and the current execution session, then notifies one registered
 * listener. Clean awaits each asynchronous clear before starting the next, so no two steps
 * overlap. An exception from any step stops the remaining steps and the callback. Only the last
 * callback passed to SetAfterCleanCallback is kept.
 */
using Client.Core;
using Client.Core.Authentication;
using Client.Core.Execution;
using Client.Core.Storage;
using Client.Core.Telemetry;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class CleanupService(
    ICancellationStateMutator cancellationStateMutator,
    IPreloadStorageProvider preloadStorageProvider,
    IDeepLinkService deepLinkService,
    ITreasureVaultProvider treasureVaultProvider,
    ILogoStorage logoStorage,
    IFlowScriptLocalStorageProvider flowScriptLocalStorageProvider,
    ILibraryItemStorage libraryItemStorage,
    IResetLoadManager logoLoadManager,
    IPreloadProcessStatusManager preloadProcessStatusManager,
    IQueuedExecutionStorageProvider queuedExecutionStorageProvider,
    IInboxStorage inboxStorage,
    IExecutionStorageManager executionStorageManager,
    IExecutionSpanStorage executionSpanStorage,
    IExecutionTokenCacheCleaner executionTokenCacheCleaner)
    : ICleanupService
{
    /// <summary>
    /// Null until SetAfterCleanCallback is called; Clean then skips the notification.
    /// </summary>
    private Action? _afterCleanCallback;

    public async Task Clean()
    {
        cancellationStateMutator.Reset();
        executionTokenCacheCleaner.Clear();
        await preloadStorageProvider.Clear();
        treasureVaultProvider.ClearVaults();
        await logoStorage.Clear();
        await flowScriptLocalStorageProvider.Clear();
        await logoLoadManager.Reset();
        deepLinkService.Clear();
        await libraryItemStorage.Clear();
        preloadProcessStatusManager.Reset();
        await queuedExecutionStorageProvider.ClearAllGroups();
        // The injected IInboxStorage is cast to the writer interface to reach Clear; an instance
        // that does not implement IInboxStorageWriter throws InvalidCastException here.
        await ((IInboxStorageWriter)inboxStorage).Clear();
        await executionStorageManager.DeleteCurrentSession();
        await executionSpanStorage.Clear();

        _afterCleanCallback?.Invoke();
    }

    public void SetAfterCleanCallback(Action afterCleanCallback)
    {
        _afterCleanCallback = afterCleanCallback;
    }
}
