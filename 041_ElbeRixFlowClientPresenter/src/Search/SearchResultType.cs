/*
 * Whether a search result is an application package or an application.
 */
namespace ElbeRix.Flow.Client.Presenter.Search;

public enum SearchResultType
{
    ApplicationPackage,
    Application,
}
