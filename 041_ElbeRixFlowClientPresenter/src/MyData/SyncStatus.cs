/*
 * States a synced entry can be in, from pending and syncing through partial, full, failed or
 * skipped.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public enum SyncStatus
{
    Pending,
    Syncing,
    PartiallySynced,
    Synced,
    SyncFailed,
    Skipped,
}
