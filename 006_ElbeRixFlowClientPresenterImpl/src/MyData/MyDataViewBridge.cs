/*
 * Tells the My Data screen whether it has anything to show. Preload data is read from the current
 * client state, and sync work is read from the queued execution storage.
 */
using Client.Core;
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class MyDataViewBridge : IMyDataViewQuerist
{
    private readonly IApplicationStateReader _stateReader;
    private readonly IQueuedExecutionStorageManager _queuedExecutionStorageManager;
    
    public MyDataViewBridge(IApplicationStateReader stateReader, IQueuedExecutionStorageManager queuedExecutionStorageManager)
    {
        _stateReader = stateReader;
        _queuedExecutionStorageManager = queuedExecutionStorageManager;
    }
    
    /// <summary>
    /// True only when some package has a non-null app version that has preload, has no errors and
    /// is shown in clients. It is false when there is no client state.
    /// </summary>
    public bool HasPreloadData()
    {
        return GetClientState()
            .Match(
                x => x.AppPackages
                    .Values
                    .Any(package => package
                        .AppVersions
                        .Any(a => a != null && a.HasPreload && !a.HasErrors && a.ShowInClients)),
                () => false
            );
    }

    public async Task<bool> HasSyncWorkData()
    {
        return await _queuedExecutionStorageManager.HasQueuedExecutionGroups();
    }

    /// <summary>
    /// Empty when there is no client container or no state.
    /// </summary>
    private IMaybe<ClientState> GetClientState()
    {
        return _stateReader
            .GetClientContainer()
            .Bind(c => ((IClientStateReader)c).TryGetState());
    }
}
