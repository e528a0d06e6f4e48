/*
 * Runs a raw SQL string, with an optional flush flag that defaults to false.
 */
namespace ElbeRix.Portal.Interfaces
{
    public interface IExecuteRawSqlServerService
    {
        void Execute(string sql, bool useFlush = false);
    }
}
