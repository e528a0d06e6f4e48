/*
 * Declares two comparison modes, CaseSensitive (0) and IgnoreCase (1).
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public enum ComparisonType
    {
        CaseSensitive,
        IgnoreCase
    }
}
