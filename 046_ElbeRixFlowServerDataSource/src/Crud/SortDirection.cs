/*
 * Sort order options: Ascending (0) and Descending (1).
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
