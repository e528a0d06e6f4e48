/*
 * Sort instruction made of a column code and a sort order.
 */
namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public class SharedQuerySortPredicate
    {
        public string Code { get; set; }
        public SharedQuerySortOrder OrderBy { get; set; }
    }
}
