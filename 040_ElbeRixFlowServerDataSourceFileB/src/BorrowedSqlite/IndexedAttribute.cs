using System;

namespace BorrowedSqlite
{
    /// <summary>
    /// An index on one column as sqlite-net creates it; an unnamed index is named after the table
    /// and the column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedAttribute : SQLite.IndexedAttribute
    {
    }
}
