/*
 * Stores a treasure-backed table provider as a version tag, its segment treasures under "t", its
 * cardinality and page size as strings under "c" and "p", and its field names under "f". Reading
 * collects these values into a TreasureTableTrinketDataProviderContainer and passes it, together
 * with the packing context, to the provider's constructor. The cardinality is awaited from the
 * provider while writing.
 */
using ElbeRix.Flow.Engine.Runtime.Data.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class TreasureTableTrinketDataProviderTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string FIELDS_NAME = "f";
        private const string CARDINALITY_NAME = "c";
        private const string PAGE_SIZE_NAME = "p";
        private const string TRESURES_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // C# evaluates arguments from left to right, so the treasures are read first, then
            // cardinality, page size and fields, the same order that ToJson writes them. The
            // numbers are stored as strings and parsed back with int.Parse.
            var treasureTableTrinketDataProviderContainer = new TreasureTableTrinketDataProviderContainer(await reader.ReadManyKnown<Treasure>(TRESURES_NAME, context),
                int.Parse(reader.ReadStringProperty(CARDINALITY_NAME)),
                int.Parse(reader.ReadStringProperty(PAGE_SIZE_NAME)),
                reader.ReadStringArrayProperty(FIELDS_NAME));
            return new TreasureTableTrinketDataProvider(treasureTableTrinketDataProviderContainer, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var dataProvider = (TreasureTableTrinketDataProvider)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(TRESURES_NAME, dataProvider.SegmentTreasures, context);
            // The cardinality may have to be computed, so it is awaited before it is turned into a
            // string.
            writer.WriteStringProperty(CARDINALITY_NAME, (await dataProvider.GetCardinality()).ToString());
            writer.WriteStringProperty(PAGE_SIZE_NAME, dataProvider.PageSize.ToString());
            writer.WriteStringArrayProperty(FIELDS_NAME, dataProvider.Fields.ToArray());
        }
    }
}
