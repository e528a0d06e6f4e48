namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Various constants and the like.
    /// </summary>
    public static class ConnectorConstants
    {
        /// <summary>
        /// Key stripped by AuthConfigurationForJsonExport, so this value is not exported.
        /// </summary>
        public const string ClientSecretKey = "client_secret";

        /// <summary>
        /// Known database species allowed to occur in ConnectorService integration.
        /// </summary>
        public static string[] ConnectorServiceDatabaseSpecies = new[]
        {
            "sqlserver",
            "weltador10db",
            "weltador9db",
            "oracle",
            "mysql",
            "db2",
            "db2iseries"
        };
    }
}
