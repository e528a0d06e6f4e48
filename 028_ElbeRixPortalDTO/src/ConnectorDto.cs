using ElbeRix.Flow.Connector.Database;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DTO
{
    /// <summary>
    /// Name and configuration shared by connector descriptions; ConnectorDto adds the login,
    /// pooling and timeout settings.
    /// </summary>
    public class ConnectorBaseDto
    {
        /// <summary>
        /// Connector name (unique within the Portal instance)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Connector specific configuration / properties
        /// </summary>
        public Dictionary<string, string> Configuration { get; set; }
    }

    /// <summary>
    /// Represents a connector in the Portal backend
    /// </summary>
    public class ConnectorDto : ConnectorBaseDto
    {
        /// <summary>
        /// Use connection pooling
        /// </summary>
        public bool Pool { get; set; }

        /// <summary>
        /// SQL Command to execute when connection is opened
        /// </summary>
        public string InitializationCommand { get; set; }

        /// <summary>
        /// SQL Cammand to execute when connection is returned from the pool
        /// </summary>
        public string CleanupCommand { get; set; }

        /// <summary>
        /// Use OpenID to log in to the database
        /// </summary>
        public bool UseOpenIdLogin { get; set; }

        /// <summary>
        /// Username for login when not using OpenID
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password for login when not using OpenID
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Run queries executed by this instance in the context of the logged-in Flow user
        /// </summary>
        public bool RunAsFlowUser { get; set; }

        /// <summary>
        /// Database instance identifier
        /// </summary>
        public string Instance { get; set; }

        /// <summary>
        /// Database type
        /// </summary>
        public DatabaseType Type { get; set; }

        /// <summary>
        /// Database type description (displayed to user)
        /// </summary>
        public string TypeDescription { get; set; }

        /// <summary>
        /// Connection timeout
        /// </summary>
        public int? ConnectionTimeout { get; set; }

        /// <summary>
        /// Command execution timeout
        /// </summary>
        public int? CommandTimeout { get; set; }

        /// <summary>
        /// Keys are the type literals accepted by SetDatabaseType; this map has fewer entries than
        /// the description map, so a literal can have a description yet be rejected here.
        /// </summary>
        private static readonly Dictionary<string, DatabaseType> DatabaseTypeStrings = new Dictionary<string, DatabaseType>
        {
            { "OracleDatabaseOleDb", DatabaseType.OracleDatabaseOleDb },
            { "OracleDatabaseManaged", DatabaseType.OracleDatabaseManaged },
            { "MicrosoftSqlServer", DatabaseType.MicrosoftSqlServer },
            { "IBMDB2i", DatabaseType.IBMDB2i },
            { "WELTADORApplications", DatabaseType.WELTADORApplications },
            { "WELTADORApplications10", DatabaseType.WELTADORApplications10 }
        };

        /// <summary>
        /// Display texts keyed by the same literals, with two extra keys not present in the type
        /// map.
        /// </summary>
        private static readonly Dictionary<string, string> DatabaseTypeLiterals = new Dictionary<string, string>
        {
            { "OracleDatabaseOleDb", "Oracle (older versions)" },
            { "OracleDatabaseManaged", "Oracle (10.2 or higher)" },
            { "MicrosoftSqlServer", "Microsoft SQL Server" },
            { "IBMDB2i", "IBM DB2 iSeries" },
            { "WELTADORApplications", "WELTADOR Applications 9" },
            { "IBMDB2", "IBM DB2" },
            { "WELTADORApplications10", "WELTADOR Applications 10" },
            { "MySql", "MySQL Server" }
        };
        /// <summary>
        /// Get DatabaseType from a literal
        /// </summary>
        /// <param name="valueToSet">The literal used for setting the DatabaseType</param>
        /// <returns>A DatabaseType</returns>
        public DatabaseType SetDatabaseType(string valueToSet)
        {
            // Lookup is case-sensitive and exact; a null literal throws ArgumentNullException from
            // the dictionary rather than this ArgumentException.
            if (!DatabaseTypeStrings.ContainsKey(valueToSet))
            {
                throw new ArgumentException("Unsupported database type '" + valueToSet + "'");
            }
            // Returns the value and leaves the Type property unchanged; the caller assigns it.
            return DatabaseTypeStrings[valueToSet];
        }

        /// <summary>
        /// Get the DatabaseType description based on a literal
        /// </summary>
        /// <param name="valueToSet">The literal used for setting description</param>
        /// <returns>Database type description in string form</returns>
        public string SetDatabaseTypeDescription(string valueToSet)
        {
            // Unknown literals are rejected the same way as in SetDatabaseType.
            if (!DatabaseTypeLiterals.ContainsKey(valueToSet))
            {
                throw new ArgumentException("Unsupported database type '" + valueToSet + "'");
            }
            // Returns the text only; TypeDescription is not set here.
            return DatabaseTypeLiterals[valueToSet];
        }
    }
}
