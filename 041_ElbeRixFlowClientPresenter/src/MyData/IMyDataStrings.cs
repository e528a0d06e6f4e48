/*
 * Localized texts for the My Data area. The first group covers local data: the empty state,
 * download prompts, readiness, expiry, failures and an info text. The second, from
 * SyncWorkInfoText on, labels sync work states such as pending, synced, partially synced, errored,
 * syncing, started and skipped, plus an error label and show more and show less toggles.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.MyData;

public interface IMyDataStrings : IStrings
{
    public string NoData { get; }
    public string TapToDownload { get; }
    public string MyData { get; }
    public string LocalData { get; }
    public string SyncWork { get; }
    public string ReadyToUse { get; }
    public string MissingData { get;  }
    public string DownloadFailed { get; }
    public string Expires { get; }
    public string Expired { get; }
    public string UnresolvedErrors { get; }
    public string DownloadRequired { get; }
    public string LocalDataInfoText { get; }
    public string Downloading { get; }
    public string DownloadEverything { get; }
    public string DownloadAllForThisApp { get; }
    public string DownloadLocalDataRequiredText { get; }
    public string Back { get; }
    
    public string SyncWorkInfoText { get; }
    public string Pending { get; }
    public string Synced { get; }
    public string PartiallySynced { get; }
    public string Errored { get; }
    public string Syncing { get; }
    public string Started { get; }
    public string Skipped { get; }
    public string Error { get; }
    public string ShowMore { get; }
    public string ShowLess { get; }
}
