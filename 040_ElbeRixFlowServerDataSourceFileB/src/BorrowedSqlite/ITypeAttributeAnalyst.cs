using System;
using System.Collections.Generic;
using System.Reflection;

namespace BorrowedSqlite
{
    /// <summary>
    /// Tells the SQLite mapping which table name, primary key, auto-increment and index a record
    /// type has, so records can carry their own attributes instead of sqlite-net's.
    /// </summary>
    public interface ITypeAttributeAnalyst
    {
        IEnumerable<IndexedAttribute> GetIndices(PropertyInfo property);

        string GetTableName(Type type);

        bool IsAutoInc(PropertyInfo property);

        bool IsPK(PropertyInfo property);
    }
}
