/*
 * Reports the current sync statuses as a set and raises OnSyncWorkStatusesChanged when they
 * change.
 */
using ElbeRix.Flow.Client.Presenter.MyData;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public interface ISyncWorkManager
{
    Task<ISet<SyncStatus>> GetCurrentStatuses();
    event EventHandler OnSyncWorkStatusesChanged;
}
