/*
 * Packed SQLite table provider: its treasure as a nested container, and its table name and row
 * schema as packed strings.
 */
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Packed
{
    public class PackedSQLiteTableProvider : PackingContainer
    {
        public PackingContainer Treasure { get; set; }

        public PackedString TableName { get; set; }

        public PackedString RowSchema { get; set; }
    }
}
