/*
 * Supplies the search view's labels by reading each one from the injected Translations on every
 * property access, since each property is expression-bodied and stores nothing.
 */
using ElbeRix.Flow.Client.Presenter.Search;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Search;

public class SearchViewStrings(Translations translations) : ISearchViewStrings, IStrings
{
    /// <summary>
    /// Some names differ from their sources; for example, RecentApplication reads RecentlyRanApp
    /// and OnlyFirstResultsShownFormatString reads OnlyFirstResultsShown.
    /// </summary>
    public string Search => translations.Search;
    public string RecentApplication => translations.RecentlyRanApp;
    public string RecentApplications => translations.RecentlyRanApps;
    public string RecentApplicationsOver5 => translations.RecentlyRanAppsOver5;
    public string Reload => translations.Reload;
    /// <summary>
    /// SearchViewBridge shows this text in place of inbox task counts above 999.
    /// </summary>
    public string NbrOfInboxItemsMaxCount => translations.NbrOfInboxItemsMaxCount;
    public string Inbox => translations.Inbox;
    public string Paused => translations.Paused;
    public string OnlyFirstResultsShownFormatString => translations.OnlyFirstResultsShown;
    public string Application => translations.Application;
    public string Applications => translations.Applications;
    public string ApplicationsOver5 => translations.ApplicationsOver5;
	public string Back => translations.Back;
	public string Cancel => translations.Cancel;
	public string NoMatches => translations.NoMatches;
}
