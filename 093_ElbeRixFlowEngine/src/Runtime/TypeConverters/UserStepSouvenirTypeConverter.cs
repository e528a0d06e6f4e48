/*
 * Writes a UserStepSouvenir as its text plus a blurbs dictionary, and reads both back into a new
 * souvenir. Both directions finish synchronously and return an already completed ValueTask.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class UserStepSouvenirTypeConverter : IJsonTypeConverter
    {
        private const string TEXT_PROPERTY_NAME = "text";
        private const string BLURBS_PROPERTY_NAME = "blurbs";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var text = reader.ReadStringProperty(TEXT_PROPERTY_NAME);
            var blurbs = reader.ReadDictionary(BLURBS_PROPERTY_NAME, context);

            return new ValueTask<ITypeConvertable>(new UserStepSouvenir(text, blurbs));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (UserStepSouvenir)canBeParsed;

            writer.WriteStringProperty(TEXT_PROPERTY_NAME, t.Text);
            // ToDictionary copies the blurb pairs into a new dictionary for the writer, and it
            // throws ArgumentException if two pairs share a key.
            writer.WriteDictionary(BLURBS_PROPERTY_NAME, t.Blurbs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), context);

            return new ValueTask();
        }
    }
}
