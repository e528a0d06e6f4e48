/*
 * Sort order for a query; None is the zero value, so an unset field reads as None.
 */
namespace Elberix.Flow.Communication.DC.QuerySettings
{
	public enum SharedQuerySortOrder
	{
		None,
		Ascending,
		Descending
	}
}
