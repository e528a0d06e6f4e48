/*
 * Declares running raw SQL, with an optional flush, plus checks for whether a table row or column
 * exists.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using NHibernate;
  using NHibernate.Transform;
  using Elberix.Flow.Client.Portal2.Dto;

  public interface IExecuteRawSqlService
  {
    void Execute(string sql, bool useFlush = false);

    bool RowExists(string tableName, string columnName, string value);

    bool ColumnExists(string tableName, string columnName);
  }
}
