/*
 * Coarse sync-work state: nothing queued, pending work exists, or a sync is in progress.
 */
namespace ElbeRix.Flow.Client.Presenter.Profile;

public enum SyncWorkStatus
{
    NothingQueued,
    PendingExists,
    SyncOngoing
}
