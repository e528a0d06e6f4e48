using System;
using System.Collections.Generic;
using System.Globalization;
using SQLite;

namespace BorrowedSqlite
{
    /// <summary>
    /// Reads tables whose columns are not known in advance, such as the older monitored
    /// applications database, where each application had its own table.
    /// </summary>
    public static class SQLiteConnectionExtensions
    {
        /// <summary>
        /// The identifier column of a dynamic table; it becomes the record's Id and is left out of
        /// its Values.
        /// </summary>
        private const string IdColumnName = "__id";

        public class TableName
        {
            public string name { get; set; }
        }

        public class DynamicTableRecord
        {
            public string Id { get; set; }

            public IDictionary<string, object> Values { get; } = new Dictionary<string, object>();
        }

        /// <summary>
        /// SQLite's own tables (sqlite_sequence and the like) are not listed.
        /// </summary>
        public static List<TableName> AllTables(this SQLiteConnection connection)
        {
            return connection.Query<TableName>("select name from sqlite_master where type = 'table' and name not like 'sqlite_%' order by name");
        }

        /// <summary>
        /// Each value keeps the type SQLite stored it as (long, double, string, byte[] or null),
        /// except columns declared as a date or time, which are read back as DateTime: text is
        /// parsed and integers are taken as ticks.
        /// </summary>
        public static List<DynamicTableRecord> QueryDynamicTableAllPosts(this SQLiteConnection connection, string tableName)
        {
            var records = new List<DynamicTableRecord>();
            var stmt = SQLite3.Prepare2(connection.Handle, "select * from \"" + tableName.Replace("\"", "\"\"") + "\"");
            try
            {
                while (SQLite3.Step(stmt) == SQLite3.Result.Row)
                {
                    var record = new DynamicTableRecord();
                    for (var i = 0; i < SQLite3.ColumnCount(stmt); i++)
                    {
                        var name = SQLite3.ColumnName16(stmt, i);
                        var value = ReadValue(stmt, i);
                        if (name == IdColumnName)
                        {
                            record.Id = value?.ToString();
                        }
                        else
                        {
                            record.Values[name] = value;
                        }
                    }
                    records.Add(record);
                }
            }
            finally
            {
                SQLite3.Finalize(stmt);
            }
            return records;
        }

        private static object ReadValue(SQLitePCL.sqlite3_stmt stmt, int index)
        {
            var declaredType = SQLitePCL.raw.sqlite3_column_decltype(stmt, index).utf8_to_string() ?? "";
            var isDate = declaredType.IndexOf("date", StringComparison.OrdinalIgnoreCase) >= 0
                || declaredType.IndexOf("time", StringComparison.OrdinalIgnoreCase) >= 0;

            switch (SQLite3.ColumnType(stmt, index))
            {
                case SQLite3.ColType.Integer:
                    var number = SQLite3.ColumnInt64(stmt, index);
                    return isDate ? new DateTime(number) : number;
                case SQLite3.ColType.Float:
                    return SQLite3.ColumnDouble(stmt, index);
                case SQLite3.ColType.Text:
                    var text = SQLite3.ColumnString(stmt, index);
                    return isDate ? DateTime.Parse(text, CultureInfo.InvariantCulture) : text;
                case SQLite3.ColType.Blob:
                    return SQLite3.ColumnByteArray(stmt, index);
                default:
                    return null;
            }
        }
    }
}
