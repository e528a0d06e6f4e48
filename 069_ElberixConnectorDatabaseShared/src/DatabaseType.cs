namespace Elberix.Connector.Database.Shared
{
    /// <summary>
    /// The names mirror the server type strings that SessionInitializer switches on, apart from the
    /// WELTADOR entries. The database command editor (079) names them in its own words: those names stand as
    /// aliases of the same values; the three types of its SQL checker that no entry here has come last.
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
        WELTADOR10,
        OpenEdge,
        Progress,
        PostgreSql,

        Oracle = OracleDatabase,
        Oracle9x = OracleDatabaseManaged,
        OracleManaged = OracleDatabaseManaged,
        MSSQLServer = MicrosoftSqlServer,
        SqlServer = MicrosoftSqlServer,
        DB2iSeries = IBMDB2iSeries,
        DB2 = IBMDB2,
        MySQL = MySql,
        WELTADORApplications9x = WELTADOR,
        WeltadorOracle = WELTADOR,
        WELTADORApplications10x = WELTADOR10,
        WeltadorOracleManaged = WELTADOR10
    }
}
