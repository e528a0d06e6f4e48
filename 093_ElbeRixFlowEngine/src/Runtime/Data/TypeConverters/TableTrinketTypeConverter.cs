/*
 * Stores a table trinket as a version tag and its data provider under "p". A provider that doesn't
 * implement ITypeConvertable is first copied row by row into a MemoryTableTrinketDataProvider, so
 * that provider comes back as an in-memory table when read.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class TableTrinketTypeConverter : IJsonTypeConverter
    {
        private const int CURRENT_VERSION = 1;
        private const string PROVIDER_NAME = "p";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(CURRENT_VERSION);
            // The object read from "p" is cast to ITableTrinketDataProvider, so it throws if
            // anything else was stored there.
            return new TableTrinket((ITableTrinketDataProvider)await reader.ReadObject("p", context));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var tableTrinket = (TableTrinket)canBeParsed;
            // The as-cast gives null for a provider that can't serialize itself, and that case
            // selects the in-memory copy below.
            ITypeConvertable provider = tableTrinket.Provider as ITypeConvertable;
            if (provider == null)
            {
                provider = await ReadTableToMemory(tableTrinket);
            }
            writer.WriteVersionTag(CURRENT_VERSION);
            await writer.WriteObject("p", provider, context);
        }

        private static async ValueTask<MemoryTableTrinketDataProvider> ReadTableToMemory(TableTrinket tableTrinket)
        {
            // The reader is disposed once FromReader has finished copying the rows and the table's
            // field names.
            using (var reader = await tableTrinket.Provider.GetReader())
            {
                return await MemoryTableTrinketDataProvider.FromReader(reader, tableTrinket.FieldNames);
            }
        }
    }
}
