/*
 * Converts a souvenir blurb template behind a version tag. The blurb is a pair of localized
 * templates, one for the title and one for the value. Each half is written and read through the
 * converter registered for LocalizedTemplateString.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			t: TitleLocalizedTemplateString,
    // 			v: ValueLocalizedTemplateString
    // 		}
    public class UserStepSouvenirBlurbTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TITLE_NAME = "t";
        private const string VALUE_NAME = "v";


        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var title = await reader.ReadKnownObject<LocalizedTemplateString>(TITLE_NAME, context);
            // The title is read before the value, the same order ToJson writes them, and both are
            // awaited before the blurb is built.
            var value = await reader.ReadKnownObject<LocalizedTemplateString>(VALUE_NAME, context);
            return new UserStepSouvenirBlurbTemplate(title, value);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
			var casted = (UserStepSouvenirBlurbTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TITLE_NAME, casted.Title, context);
            await writer.WriteKnownObjectAsync(VALUE_NAME, casted.Value, context);
		}
    }
}
