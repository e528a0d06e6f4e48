/*
 * Maps a DatabaseType to the matching provider subclass and passes the connection parameters to
 * that subclass's constructor, which throws on null. Six types are mapped. Any other value, such
 * as a newer enum member or a cast integer, throws ArgumentException with the value in its
 * message.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector;
using System;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class DataProviderFactory : IDataProviderFactory
    {
        public IDataProvider Create(DatabaseType databaseType, DatabaseConnectionParameters databaseParameters)
        {
            switch (databaseType)
            {
                // Oledb maps to OracleDataOleDbProvider, whose language is PLSQL, not to a general
                // OLE DB provider.
                case DatabaseType.Oledb:
                    return new OracleDataOleDbProvider(databaseParameters);
                case DatabaseType.Oracle:
                    return new OracleDataProvider(databaseParameters);
                case DatabaseType.Sql:
                    return new SqlServerDataProvider(databaseParameters);
                case DatabaseType.DB2ISeries:
                    return new DB2ISeriesDataProvider(databaseParameters);
                case DatabaseType.Weltador:
                    return new WELTADORDataProvider(databaseParameters);
                case DatabaseType.Weltador10:
                    return new WELTADOR10DataProvider(databaseParameters);
                default:
                    throw new ArgumentException($"Unsupported database type '{databaseType}'");
            }
        }
    }
}
