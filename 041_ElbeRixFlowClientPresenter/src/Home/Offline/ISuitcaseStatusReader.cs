/*
 * Current download state and last error per suitcase, with change notifications.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface ISuitcaseStatusReader
{
    IMaybe<string> GetError(Guid suitcaseId);
    bool IsDownloading(Guid suitcaseId);
    void Subscribe(Action<SuitcaseProgressUpdateMessage> statusChanged);
}
