/*
 * Supplies the contextual menu's labels for running, stopping, favorites, versions, options,
 * package, inbox opening, read more or less and diagnostics by reading the injected Translations
 * on each access. Most labels use the translation of the same name; a few map to differently named
 * entries.
 */
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home;

public class ContextualMenuStrings : IContextualMenuStrings
{
    private readonly Translations _translations;

    public ContextualMenuStrings(Translations translations)
    {
        _translations = translations;
    }

    public string Run => _translations.Run;
    public string Resume => _translations.Resume;
    public string Restart => _translations.Restart;
    /// <summary>
    /// The Stop label shows the Quit translation.
    /// </summary>
    public string Stop => _translations.Quit;

    /// <summary>
    /// Property and translation names differ here: ApplicationVersionText reads ApplicationVersion.
    /// </summary>
    public string ApplicationVersionText => _translations.ApplicationVersion;

    public string LatestSavedVersionText => _translations.LatestSavedVersionText;

    public string Favorize => _translations.Favorize;

    public string Unfavorize => _translations.Unfavorize;

    public string Options => _translations.Options;

    public string Cancel => _translations.Cancel;

    public string ApplicationPackage => _translations.ApplicationPackage;

    /// <summary>
    /// The Open label shows the OpenInbox translation.
    /// </summary>
    public string Open => _translations.OpenInbox;

    public string ReadMore => _translations.ReadMore;

    public string ReadLess => _translations.ReadLess;

    public string StartDiagnostic => _translations.StartDiagnostic;
}
