/*
 * Pairs a code with a sort order, used for both sorting and grouping.
 */
namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySortPredicate
    {
        public string Code { get; set; }
        public SharedQuerySortOrder OrderBy { get; set; }
    }
}
