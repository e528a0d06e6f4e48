/*
 * Exposes four Translations entries through IAppLaunchInitiatorStrings. Each property reads its
 * entry on every access rather than storing it at construction, so the values follow the current
 * Translations instance.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Shared.ErrorHandling.Launch;

public class AppLaunchInitiatorStrings : IAppLaunchInitiatorStrings
{
    private readonly Translations _translations;

    public AppLaunchInitiatorStrings(Translations translations)
    {
        _translations = translations;
    }

    public string ExpiredLocalData => _translations.ExpiredLocalData;
    public string ExpiredAppAllowExpiredMessage => _translations.ExpiredAppAllowExpiredMessage;
    public string Run => _translations.Run;
    public string Cancel => _translations.Cancel;
}
