/*
 * Supplies the environment view's texts by forwarding each property to the shared translations
 * object at access time, so each read returns whatever the translations currently hold.
 */
using ElbeRix.Flow.Client.Presenter.Env;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class EnvironmentViewStrings : IEnvironmentViewStrings, IStrings
{
    private readonly Translations _translations;
    public EnvironmentViewStrings(Translations translations)
    {
        _translations = translations;
    }

    public string SelectEnvironmentText => _translations.SelectEnvironmentText;
    /// <summary>
    /// The search hint reuses the generic Search text rather than a view-specific one.
    /// </summary>
    public string SearchHint => _translations.Search;
    public string Logout => _translations.Logout;
    public string OrganizationsText => _translations.OrganizationsText;
    public string Back => _translations.Back;

    /// <summary>
    /// The sync warning titles and the pending text are the same translations the organization view
    /// uses; only the switch warning is specific to environments.
    /// </summary>
    public string WorkItemsSyncingInProgressWarningTitle => _translations.WorkItemsSyncingInProgressWarningTitle;
    public string WorkItemsSyncingSwitchEnvironmentWarning => _translations.WorkItemsSyncingSwitchEnvironmentWarning;
    public string WorkItemsPendingWarningTitle => _translations.WorkItemsPendingWarningTitle;
    public string WorkItemsPendingWarning => _translations.WorkItemsPendingWarning;
    public string SwitchAnyway => _translations.SwitchAnyway;
    public string Cancel => _translations.Cancel;
}
