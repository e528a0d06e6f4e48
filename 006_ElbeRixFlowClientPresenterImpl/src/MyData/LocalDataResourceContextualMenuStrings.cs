/*
 * Gives the contextual menu for a local data resource its labels, each taken from the matching
 * entry of the injected Translations.
 */
using ElbeRix.Flow.Client.Presenter.MyData.Contextual.LocalData;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.MyData;

public class LocalDataResourceContextualMenuStrings : ILocalDataResourceContextualMenuStrings, IStrings
{
    private readonly Translations _translations;

    public LocalDataResourceContextualMenuStrings(Translations translations)
    {
        _translations = translations;
    }

    /// <summary>
    /// Each property reads from Translations every time it is accessed, so this class keeps no copy
    /// of any text to refresh.
    /// </summary>
    public string Error => _translations.Error;
    public string Expired => _translations.Expired;
    public string Expires => _translations.Expires;
    public string Download => _translations.Download;
    public string DownloadAgain => _translations.DownloadAgain;
    public string ReadMore => _translations.ReadMore;
    public string ReadLess => _translations.ReadLess;
    public string DownloadRequired => _translations.DownloadRequired;
    public string Options => _translations.Options;
    public string Close => _translations.Close;
}
