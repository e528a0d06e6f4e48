namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model;

/// <summary>
/// Totals for a whole database, unlike the per-table DatabaseStatistic.
/// </summary>
public class DatabaseSizeInfo
{
    /// <summary>
    /// The total size of the database in bytes.
    /// </summary>
    public long TotalSizeInBytes { get; set; }

    /// <summary>
    /// The total number of entities in the database.
    /// </summary>
    public int TotalEntityCount { get; set; }
}
