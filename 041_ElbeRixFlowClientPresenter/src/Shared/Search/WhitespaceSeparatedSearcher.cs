/*
 * Matches text that contains every space-separated term of the query, ignoring case and term
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Search
{
    public class WhitespaceSeparatedSearcher : ISearcher
    {
        private readonly IReadOnlyCollection<string> _searches;

        public WhitespaceSeparatedSearcher(string searchFor)
        {
            // Only spaces split the query; empty pieces are dropped, so "foo  Bar" gives foo and
            // Bar, and a blank query gives no terms.
            _searches = searchFor
                .Split(' ')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .ToList();
        }

        public bool IsMatch(string candidate)
        {
            // With no terms, every candidate matches.
            return _searches.All(s => candidate.Contains(s, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
