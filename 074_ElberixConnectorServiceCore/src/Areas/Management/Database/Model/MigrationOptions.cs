using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model;

/// <summary>
/// Settings for one migration run. TablesToExclude starts empty rather than null, so it can be
/// enumerated without a null check.
/// </summary>
public class MigrationOptions
{
    /// <summary>
    /// The target database type.
    /// </summary>
    public DatabaseType TargetDatabaseType { get; set; }

    /// <summary>
    /// The connection string to the target database.
    /// </summary>
    public string ConnectionString { get; set; }

    /// <summary>
    /// Flag telling the migrator to check the target database if the source record already exists before inserting it.
    /// If it exists, the record will be skipped otherwise a new unique id will be generated when the record is saved.
    /// </summary>
    public bool CheckIfExistsBeforeInsert { get; set; }

    /// <summary>
    /// A list of table names to exclude from the migration.
    /// </summary>
    public List<string> TablesToExclude { get; set; } = new List<string>();
}
