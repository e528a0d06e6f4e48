namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// The kinds of database a database connector reaches. The portal's connector settings (028), its data
    /// providers (104) and its query builders (121) name them in their own words: those names stand as
    /// aliases of the same values.
    /// </summary>
    public enum DatabaseType
    {
        OracleDatabaseOleDb,
        OracleDatabaseManaged,
        MicrosoftSqlServer,
        IBMDB2i,
        WELTADORApplications,
        WELTADORApplications10,
        OracleFlow,
        OpenEdge,
        Glovisnet,
        GlovisnetP,
        Postgres,
        WELTADORCloud,

        Oledb = OracleDatabaseOleDb,
        Oracle = OracleDatabaseManaged,
        Sql = MicrosoftSqlServer,
        SqlServer = MicrosoftSqlServer,
        DB2ISeries = IBMDB2i,
        DB2iSeries = IBMDB2i,
        Weltador = WELTADORApplications,
        WELTADOR = WELTADORApplications,
        Weltador10 = WELTADORApplications10
    }
}
