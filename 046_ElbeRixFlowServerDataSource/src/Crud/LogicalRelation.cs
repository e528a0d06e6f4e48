/*
 * Two ways to combine conditions: And (0) and Or (1).
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public enum LogicalRelation
    {
        And,
        Or
    }
}
