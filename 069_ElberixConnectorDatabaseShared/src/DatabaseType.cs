namespace Elberix.Connector.Database.Shared
{
    /// <summary>
    /// The names mirror the server type strings that SessionInitializer switches on, apart from the
    /// WELTADOR entries.
    /// </summary>
    public enum DatabaseType
    {
        OracleDatabase,
        OracleDatabaseManaged,
        MicrosoftSqlServer,
        IBMDB2iSeries,
        IBMDB2,
        MySql,
        WELTADOR,
        WELTADOR10
    }
}
