using System;

namespace Elberix.Connector.Service.Core.Areas.Management.Database.Model;

/// <summary>
/// One column value of one row; a row is a list of these. PostgresDbStrategy inserts Value text
/// unchanged, so by then it must be an SQL literal.
/// </summary>
public class SqlRawDataItem
{
    /// <summary>
    /// Gets or sets the name of the database table.
    /// </summary>
    public string TableName { get; set; }

    /// <summary>
    /// Gets or sets the name of the column.
    /// </summary>
    public string ColumnName { get; set; }

    /// <summary>
    /// Gets or sets the column value.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// Gets or sets the type of the column value.
    /// </summary>
    public Type TargetType { get; set; }
}
