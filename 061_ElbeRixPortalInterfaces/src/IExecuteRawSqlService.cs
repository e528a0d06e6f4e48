/*
 * Has the same Execute as the SQL Server variant and adds checks for whether a row or a column
 * exists.
 */
namespace ElbeRix.Portal.Interfaces
{
    public interface IExecuteRawSqlService
    {
        void Execute(string sql, bool useFlush = false);

        bool RowExists(string tableName, string columnName, string value);

        bool ColumnExists(string tableName, string columnName);
    }
}
