/*
 * Supplies the texts of the My Data screen. Each property is expression-bodied, so it reads the
 * injected Translations again on every access and shows whatever Translations returns at that
 * moment.
 */
using ElbeRix.Flow.Client.Presenter.MyData;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class MyDataStrings : IMyDataStrings
{
    private readonly Translations _translations;

    public MyDataStrings(Translations translations)
    {
        _translations = translations;
    }
    
    /// <summary>
    /// The property name and the translation key differ here, NoData reads NoDataToShow. Callers
    /// that expect a matching key should look at the mapping, not the name.
    /// </summary>
    public string NoData => _translations.NoDataToShow;

    public string TapToDownload => _translations.TapToDownload;

    /// <summary>
    /// From here down, each property reads the translation of the same name.
    /// </summary>
    public string MyData => _translations.MyData;
    public string LocalData => _translations.LocalData;
    public string SyncWork => _translations.SyncWork;
    public string ReadyToUse => _translations.ReadyToUse;
    public string MissingData => _translations.MissingData;
    public string DownloadFailed => _translations.DownloadFailed;
    public string Expires => _translations.Expires;
    public string Expired => _translations.Expired;
    public string UnresolvedErrors => _translations.UnresolvedErrors;
    public string DownloadRequired => _translations.DownloadRequired;
    public string LocalDataInfoText => _translations.LocalDataInfoText;
    public string Downloading => _translations.Downloading;
    public string DownloadEverything => _translations.DownloadEverything;
    public string DownloadAllForThisApp => _translations.DownloadAllForThisApp;
    public string DownloadLocalDataRequiredText => _translations.DownloadLocalDataRequiredText;
    
    /// <summary>
    /// These texts belong to the sync work list and its item statuses. Some of them, such as
    /// Pending, Synced and Error, mirror states produced by the sync work bridge.
    /// </summary>
    public string Back => _translations.Back;
    public string SyncWorkInfoText => _translations.SyncWorkInfoText;
    public string Pending => _translations.Pending;
    public string Synced => _translations.Synced;
    public string PartiallySynced => _translations.PartiallySynced;
    public string Errored => _translations.Errored;
    public string Syncing => _translations.Syncing;
    public string Started => _translations.Started;
    public string Skipped => _translations.Skipped;
    public string Error => _translations.Error;
    public string ShowMore => _translations.ShowMore;
    public string ShowLess => _translations.ShowLess;
}
