/*
 * Sort direction for a query; an unset field holds 0, which is None.
 */
namespace ElbeRix.Flow.Communication.DC.QuerySettings {
	public enum SharedQuerySortOrder {
		None,
		Ascending,
		Descending
	}
}
