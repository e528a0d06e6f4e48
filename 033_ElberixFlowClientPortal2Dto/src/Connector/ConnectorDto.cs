using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Connector;

/// <summary>
/// Configuration is null until assigned; no constructor fills it.
/// </summary>
public class ConnectorDto
                           {
    /// <summary>
    /// Create dictionary with property names of database engines translated to human readable descriptions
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
    /// Connector name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Configuration for connectors
    /// </summary>
    public Dictionary<string, string> Configuration { get; set; }


    /// <summary>
    /// Create description for Details-field in Connectors list view
    /// </summary>
    /// <param name="valueToSet">The value to set</param>
    /// <returns>Description</returns>
    public string SetDatabaseTypeDescription(string valueToSet)
    {
        // Returns the display text for a database type key. An unknown key throws
        // ArgumentException, a null key throws ArgumentNullException from ContainsKey, and the
        // default comparer needs case to match exactly.
        if (!DatabaseTypeLiterals.ContainsKey(valueToSet))
        {
            throw new ArgumentException("Unsupported database type '" + valueToSet + "'");
        }

        return DatabaseTypeLiterals[valueToSet];
    }

}
