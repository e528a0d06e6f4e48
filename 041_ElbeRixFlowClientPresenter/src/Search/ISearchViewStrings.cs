/*
 * Localized texts for the search view. Counts use separate singular, plural and over-five forms
 * for recent applications and for applications, and one entry is named as a format string.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Search;

public interface ISearchViewStrings : IStrings
{
    public string Search { get;  }

    public string RecentApplication { get; }

    public string RecentApplications { get; }

    public string RecentApplicationsOver5 { get;  }
 
    public string Reload { get;  }

    public string NbrOfInboxItemsMaxCount { get; }

    public string Inbox { get; }

    public string Paused { get; }

    public string OnlyFirstResultsShownFormatString { get; }

    public string Application { get; }

    public string Applications { get; }

    public string ApplicationsOver5 { get; }

    public string Back { get; }

    public string Cancel { get; }

    public string NoMatches { get; }
}
