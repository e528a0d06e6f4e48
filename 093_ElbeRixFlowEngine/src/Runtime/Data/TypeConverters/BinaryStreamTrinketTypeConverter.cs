/*
 * Serializes a binary stream trinket as its Treasure object under the "treasure" property. Reading
 * rebuilds the trinket from that Treasure and an ITreasurer taken from the packing context with
 * Peek, so one must be present before FromJson runs.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
	public class BinaryStreamTrinketTypeConverter : IJsonTypeConverter
	{
		private const string TREASURE_PROPERTY_NAME = "treasure";
		public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			var treasure = (Treasure)await reader.ReadObject(TREASURE_PROPERTY_NAME, context);
			var treasurer = context.Peek<ITreasurer>();
			return BinaryStreamTrinket.FromTreasure(treasure, treasurer);
		}

		public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var trinket = (BinaryStreamTrinket)canBeParsed;
			await writer.WriteObject(TREASURE_PROPERTY_NAME, trinket.Treasure, context);
		}
	}
}
