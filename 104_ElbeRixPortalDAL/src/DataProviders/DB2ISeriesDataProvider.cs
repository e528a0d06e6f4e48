/*
 * DB2iSeries provider: it only sets DatabaseLanguage to DB2iSeries and inherits query execution
 * unchanged from BaseDbProvider.
 */
using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class DB2ISeriesDataProvider : BaseDbProvider
    {
        public DB2ISeriesDataProvider(DatabaseConnectionParameters databaseParameters) : base(databaseParameters)
        {
            DatabaseLanguage = DatabaseLanguage.DB2iSeries;
        }
    }
}
