/*
 * Supplies the organization view's texts by forwarding each property to the shared translations
 * object. SignOut is backed by the Logout translation and SearchHint by Search. The sync warning
 * titles and the pending text are the same translations the environment view uses; only the switch
 * warning differs.
 */
using ElbeRix.Flow.Client.Presenter.Org;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class OrganizationViewStrings : IOrganizationViewStrings, IStrings
{
    private readonly Translations _translations;
    
    public OrganizationViewStrings(Translations translations)
    {
        _translations = translations;
    }

    public string SelectOrganizationText => _translations.SelectOrganizationText;
    public string SearchHint => _translations.Search;
    public string SignOut => _translations.Logout;
    public string Back => _translations.Back;

    public string WorkItemsSyncingInProgressWarningTitle => _translations.WorkItemsSyncingInProgressWarningTitle;
    public string WorkItemsSyncingSwitchOrganizationWarning => _translations.WorkItemsSyncingSwitchOrganizationWarning;
    public string WorkItemsPendingWarningTitle => _translations.WorkItemsPendingWarningTitle;
    public string WorkItemsPendingWarning => _translations.WorkItemsPendingWarning;
    public string SwitchAnyway => _translations.SwitchAnyway;
    public string Cancel => _translations.Cancel;
}
