/*
 * Reads and writes an SQLite table provider as JSON under three short property keys: its treasure,
 * its table name and its row schema text. Reading needs the platform and the treasurer to be on
 * the packing context already, because the provider is built from them.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.TypeConverters
{
    public class SQLiteTableProviderTypeConverter : IJsonTypeConverter
    {
        private const string TREASURE_PROPERTY_NAME = "t";
        private const string TABLE_NAME_PROPERTY_NAME = "tn";
        private const string ROW_SCHEMA_PROPERTY_NAME = "r";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var platform = context.Peek<ISQLitePlatform>();
            var treasurer = context.Peek<ITreasurer>();
            var treasure = await reader.ReadKnownObject<Treasure>(TREASURE_PROPERTY_NAME, context);
            var tableName = reader.ReadStringProperty(TABLE_NAME_PROPERTY_NAME);
            var children = new DirectComplexContents(VariableSchema.Parse(reader.ReadStringProperty(ROW_SCHEMA_PROPERTY_NAME)));
            return new SQLiteTableProvider(platform, treasurer, treasure, tableName, children);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // A value of any other type makes this cast throw InvalidCastException.
            var tableProvider = (SQLiteTableProvider)canBeParsed;
            // All treasures are collected, but only the first is written; when there are none, the
            // default value is written in its place.
            var treasures = await tableProvider.FindTreasures().ToListAsync();
            await writer.WriteKnownObjectAsync(TREASURE_PROPERTY_NAME, treasures.FirstOrDefault(), context);
            writer.WriteStringProperty(TABLE_NAME_PROPERTY_NAME, tableProvider.TableName);
            // VariableSchema.Create turns the row schema into text, the form that FromJson reads
            // back through VariableSchema.Parse.
            writer.WriteStringProperty(ROW_SCHEMA_PROPERTY_NAME, VariableSchema.Create(tableProvider.RowSchema));
        }
    }
}
