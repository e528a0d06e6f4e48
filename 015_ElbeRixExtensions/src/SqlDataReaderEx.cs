/*
 * Reads typed values from the current row of a SqlDataReader by column name. Each method looks up
 * the column's ordinal and then calls the reader's own typed getter with it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ElbeRix.Extensions
{
    public static class SqlDataReaderEx
    {
        public static string GetString(this SqlDataReader reader, string index)
        {
            int ordinal = reader.GetOrdinal(index);
            // The reader's GetString takes an int ordinal, so it binds to the instance method and
            // does not recurse into this extension; a DBNull column gives null instead.
            return reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
        }

        public static Int16 GetInt16(this SqlDataReader reader, string index)
        {
            // Unlike the string reader, this and the other typed readers do not check for DBNull,
            // so a null column throws from the typed getter.
            return reader.GetInt16(reader.GetOrdinal(index));
        }

        public static Int32 GetInt32(this SqlDataReader reader, string index)
        {
            return reader.GetInt32(reader.GetOrdinal(index));
        }

        public static Int64 GetInt64(this SqlDataReader reader, string index)
        {
            return reader.GetInt64(reader.GetOrdinal(index));
        }

        public static Guid GetGuid(this SqlDataReader reader, string index)
        {
            return reader.GetGuid(reader.GetOrdinal(index));
        }

        public static DateTime GetDateTime(this SqlDataReader reader, string index)
        {
            return reader.GetDateTime(reader.GetOrdinal(index));
        }
    }
}
