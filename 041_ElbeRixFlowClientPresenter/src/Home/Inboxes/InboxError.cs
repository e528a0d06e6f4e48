/*
 * Unknown is explicitly 0, so a default InboxError is Unknown.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

public enum InboxError
{
    Unknown = 0,
    MissingPreloadData,
    PreloadDataDownloading,
    PreloadDataExpired,
    PreloadDataExpiredButAllowed
}
