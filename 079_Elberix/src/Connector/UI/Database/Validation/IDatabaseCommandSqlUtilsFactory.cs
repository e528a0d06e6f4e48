/*
 * Factory contract that builds the SQL helpers for a given database type and UI host.
 */
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Shared.DesignTime;

namespace Elberix.Connector.UI.Database.Validation
{
  public interface IDatabaseCommandSqlUtilsFactory
  {
    IDatabaseCommandSqlUtils CreateUtils(DatabaseType databaseType, IUIHost uiHost);
  }
}
