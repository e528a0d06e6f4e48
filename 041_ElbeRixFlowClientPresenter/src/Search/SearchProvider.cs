/*
 * Answers text searches by asking the querist for every item that matches a case-insensitive
 * substring test. Each match is wrapped as a package, app or inbox SearchResult and ordered by
 * rank, then by title. When a package id is supplied, that package's hits are moved ahead of the
 * rest. The same wrapping builds the recent-apps list, and the execution-id lookups are passed
 * straight to the querist. The static helpers are internal so the ranking can be exercised on its
 * own.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Search;

public class SearchProvider : ISearchProvider
{
    private readonly ISearchViewQuerist _querist;

    public SearchProvider(ISearchViewQuerist querist)
    {
        _querist = querist;
    }

    public IMaybe<ExecutionId> ExecutionIdOfStartedApplication(AppId appId)
    {
        return _querist.ExecutionIdOfStartedApplication(appId);
    }

    public async Task<IMaybe<ExecutionId>> ExecutionIdOfStartedInboxTask(InboxTask task)
    {
        return await _querist.ExecutionIdOfStartedInboxTask(task);
    }

    /// <summary>
    /// On the left is a package id. On the right is a tuple of package id, app id and an inbox
    /// flag: Item3 true makes an InboxSearchResult, false makes an AppSearchResult.
    /// </summary>
    private SearchResult ConvertToSearchResult(Either<ApplicationPackageId, (ApplicationPackageId, AppId, bool)> either)
    {
        return either.Match(appPackageId => new SearchResult(new AppPackageSearchResult(_querist, appPackageId)),
            appId => appId.Item3
                ? new SearchResult(new InboxSearchResult(_querist, appId.Item1, appId.Item2))
                : new SearchResult(new AppSearchResult(_querist, appId.Item1, appId.Item2)));
    }

    /// <summary>
    /// Ordering is by rank first, then by title using the default string comparer. For the query
    /// "scan", "Scan" ranks 1, "Scanner" ranks 2 and "Barcode scan" ranks 3. Equal ranks then sort
    /// alphabetically, with an empty title first.
    /// </summary>
    public IReadOnlyList<SearchResult> Search(string text, ApplicationPackageId? applicationPackageId)
    {
        var searchResults = _querist.GetAllItems(x => x.Contains(text, StringComparison.OrdinalIgnoreCase))
            .Select(ConvertToSearchResult)
            .Select(searchResult => new { SearchResult = searchResult, Title = GetComparableTitle(searchResult), Rank = GetSearchRank(GetComparableTitle(searchResult), text) })
            .OrderBy(item => item.Rank).ThenBy(item => item.Title)
            .Select(item => item.SearchResult)
            .ToList();

        // With no package id, the ranked list is returned as is.
        if (!applicationPackageId.HasValue)
        {
            return searchResults;
        }

        // The group key is true for hits in the requested package. Sorting the keys descending
        // puts that group first. GroupBy keeps the ranked order inside each group. A result with
        // no package id compares unequal and lands in the second group.
        return searchResults.GroupBy(x => GetApplicationPackageIdOrNull(x) == applicationPackageId)
            .OrderByDescending(g => g.Key)
            .SelectMany(g => g)
            .ToList();
    }

    /// <summary>
    /// Recent items use the same tuple shape as search matches, with Item3 as the inbox flag, and
    /// keep the querist's order.
    /// </summary>
    public IReadOnlyList<SearchResult> GetRecentApplications()
    {
        return _querist.RecentApps.Select(item => item.Item3
            ? new SearchResult(new InboxSearchResult(_querist, item.Item1, item.Item2))
            : new SearchResult(new AppSearchResult(_querist, item.Item1, item.Item2))).ToList();
    }

    /// <summary>
    /// Looks at app, then inbox, then package. The first one present that also has a title wins. If
    /// none has a title, the result is an empty string, which gets rank 3 in GetSearchRank.
    /// </summary>
    internal static string GetComparableTitle(SearchResult result)
    {
        if (result.TryGetAppSearchResult(out var appResult) && appResult.Title.TryGetValue(out var appTitle))
        {
            return appTitle;
        }

        if (result.TryGetInboxSearchResult(out var inboxResult) && inboxResult.Title.TryGetValue(out var inboxTitle))
        {
            return inboxTitle;
        }

        if (result.TryGetAppPackageSearchResult(out var packageResult) && packageResult.Title.TryGetValue(out var packageTitle))
        {
            return packageTitle;
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns null only when the SearchResult holds none of the three kinds.
    /// </summary>
    internal static ApplicationPackageId? GetApplicationPackageIdOrNull(SearchResult result)
    {
        if (result.TryGetAppSearchResult(out var appResult))
        {
            return appResult.ApplicationPackageId;
        }

        if (result.TryGetInboxSearchResult(out var inboxResult))
        {
            return inboxResult.AppPackageId;
        }

        if (result.TryGetAppPackageSearchResult(out var packageResult))
        {
            return packageResult.Id;
        }

        return null;
    }

    /// <summary>
    /// Rank 1 is a case-insensitive exact match, rank 2 a prefix match, rank 3 anything else,
    /// including a null or empty title. An empty query gives rank 2 for any non-empty title,
    /// because every string starts with the empty span.
    /// </summary>
    internal static int GetSearchRank(string? title, string query)
    {
        if (string.IsNullOrEmpty(title))
        {
            return 3;
        }

        if (title.Equals(query, StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }

        if (title.AsSpan().StartsWith(query.AsSpan(), StringComparison.OrdinalIgnoreCase))
        {
            return 2;
        }

        return 3;
    }
}
