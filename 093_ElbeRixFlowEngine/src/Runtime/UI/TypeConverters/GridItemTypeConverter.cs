/*
 * Hands JSON reading and writing of a grid item to GridItem's own ReadFromJson and WriteToJson
 * methods. The version and key names are public static properties, so code outside this class can
 * refer to them.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class GridItemTypeConverter : IJsonTypeConverter
    {
        public static int VERSION => 3;
        public static string PROMPT_NAME => "p";
        public static string COLUMNS_NAME => "c";
        public static string DATA_NAME => "d";
        public static string STYLE_NAME => "s";
        public static string SELECTED_ROW_IDS_NAME => "sr";
        public static string EXTRAS_NAME => "e";
        public static string KEEPER_TRINKETS_NAME => "k";
        public static string INTRINSIC_SORTING_COL_ID_NAME => "is";
        public static string INTRINSIC_SORTING_DESCENDING_NAME => "isd";

        /// <summary>
        /// Reading has two awaited steps. ReadFromJson first reads the stored data, and
        /// GridItem.Create then builds the item from that data with the same context.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return await GridItem.Create(await GridItem.ReadFromJson(reader, context), context);
        }

        /// <summary>
        /// The cast throws InvalidCastException for other types. All writing, including any version
        /// tag, is left to WriteToJson.
        /// </summary>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var gridItem = (GridItem)canBeParsed;

            await gridItem.WriteToJson(writer, context);
        }
    }

}
