/*
 * Asynchronously reports a single SyncWorkStatus.
 */
using ElbeRix.Flow.Client.Presenter.Profile;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public interface ISyncWorkItemHelper
{
    Task<SyncWorkStatus> GetSyncWorkStatus();
}
