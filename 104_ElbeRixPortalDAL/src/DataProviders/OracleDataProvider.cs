/*
 * Provider chosen for DatabaseType.Oracle: it only sets DatabaseLanguage to PLSQL_OracleManaged
 * and inherits query execution unchanged from BaseDbProvider.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class OracleDataProvider : BaseDbProvider
    {
        public OracleDataProvider(DatabaseConnectionParameters databaseParameters) : base(databaseParameters)
        {
            DatabaseLanguage = DatabaseLanguage.PLSQL_OracleManaged;
        }
    }
}
