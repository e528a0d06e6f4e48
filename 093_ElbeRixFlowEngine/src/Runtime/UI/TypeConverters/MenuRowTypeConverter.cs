/*
 * Converts a MenuRow to and from JSON as its Trinket value, stored as a nested object under t, and
 * its display text under d.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class MenuRowTypeConverter : IJsonTypeConverter
    {
        private const string TRINKET_NAME = "t";
        private const string DISPLAY_TEXT_NAME = "d";
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // The result of ReadObject is cast to Trinket, so if the data under t yields an object
            // of any other type, this cast throws InvalidCastException.
            return new MenuRow(
                (Trinket)await reader.ReadObject(TRINKET_NAME, context),
                reader.ReadStringProperty(DISPLAY_TEXT_NAME));
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            MenuRow _object = (MenuRow)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteObject(TRINKET_NAME, _object.Value, context);
            writer.WriteStringProperty(DISPLAY_TEXT_NAME, _object.DisplayText);
        }
    }
}
