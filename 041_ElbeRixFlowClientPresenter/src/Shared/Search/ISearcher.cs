/*
 * Tests a candidate string against the searcher's criteria, returning true on a match.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Search
{
    public interface ISearcher
    {
        bool IsMatch(string candidate);
    }
}
