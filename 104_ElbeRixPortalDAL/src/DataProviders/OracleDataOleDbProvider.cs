/*
 * Provider chosen for DatabaseType.Oledb: it only sets DatabaseLanguage to PLSQL and inherits
 * query execution unchanged from BaseDbProvider.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class OracleDataOleDbProvider : BaseDbProvider
    {
        public OracleDataOleDbProvider(DatabaseConnectionParameters databaseParameters) : base(databaseParameters)
        {
            DatabaseLanguage = DatabaseLanguage.PLSQL;
        }
    }
}
