namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// What a database connector needs to open a connection: the connector's name, its database, the
    /// login (or OpenID) and the commands run around each use.
    /// </summary>
    public class DatabaseConnectionParameters
    {
        public DatabaseConnectionParameters(string name, DatabaseType type, bool useOpenIdLogin, string userName, string password,
            bool runAsFlowUser, string instance, string initializationCommand, string cleanupCommand, int? commandTimeout,
            int? connectionTimeout, bool pool)
        {
            Name = name;
            Type = type;
            UseOpenIdLogin = useOpenIdLogin;
            UserName = userName;
            Password = password;
            RunAsFlowUser = runAsFlowUser;
            Instance = instance;
            InitializationCommand = initializationCommand;
            CleanupCommand = cleanupCommand;
            CommandTimeout = commandTimeout;
            ConnectionTimeout = connectionTimeout;
            Pool = pool;
        }

        public string Name { get; }
        public DatabaseType Type { get; }
        public bool UseOpenIdLogin { get; }
        public string UserName { get; }
        public string Password { get; }
        public bool RunAsFlowUser { get; }

        /// <summary>
        /// The database instance: a connection string, or for Oracle a data source name.
        /// </summary>
        public string Instance { get; }
        public string InitializationCommand { get; }
        public string CleanupCommand { get; }
        public int? CommandTimeout { get; }
        public int? ConnectionTimeout { get; }
        public bool Pool { get; }
    }
}
