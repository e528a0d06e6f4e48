namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model;

/// <summary>
/// A statistic of a database table.
/// </summary>
public class DatabaseStatistic
{
    /// <summary>
    /// The name of the database table.
    /// </summary>
    public string TableName { get; set; }

    /// <summary>
    /// The number of records in the database table.
    /// </summary>
    public int RecordCount { get; set; }
}
