/*
 * Wraps one search hit of one of three kinds. Each constructor sets a single property, and the
 * other two keep their empty-maybe defaults. The Try methods unwrap a kind, and SearchProvider
 * probes them in a fixed order to read titles and package ids.
 */
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Search;

public class SearchResult
{
    public IMaybe<AppSearchResult> AppSearchResult { get; } = Actually.No<AppSearchResult>();
    public IMaybe<AppPackageSearchResult> AppPackageSearchResult { get; } = Actually.No<AppPackageSearchResult>();
    public IMaybe<InboxSearchResult> InboxSearchResult { get; } = Actually.No<InboxSearchResult>();

    public SearchResult(AppSearchResult result)
    {
        AppSearchResult = result.ToSome();
    }

    public SearchResult(AppPackageSearchResult result)
    {
        AppPackageSearchResult = result.ToSome();
    }

    public SearchResult(InboxSearchResult result)
    {
        InboxSearchResult = result.ToSome();
    }

    /// <summary>
    /// MaybeNullWhen(false) tells nullable analysis that result may be null when the kind is
    /// absent, so callers should use it only after a true return.
    /// </summary>
    public bool TryGetAppSearchResult([MaybeNullWhen(false)] out AppSearchResult result)
    {
        return AppSearchResult.TryGetValue(out result);
    }

    public bool TryGetAppPackageSearchResult([MaybeNullWhen(false)] out AppPackageSearchResult result)
    {
        return AppPackageSearchResult.TryGetValue(out result);
    }

    public bool TryGetInboxSearchResult([MaybeNullWhen(false)] out InboxSearchResult result)
    {
        return InboxSearchResult.TryGetValue(out result);
    }
}
