/*
 * Converts a user step souvenir template behind a version tag. Its localized text sits under t and
 * its blurb list under b. Each blurb goes through the blurb template converter via the many-known
 * helpers.
 */
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			t: LocalizedTemplateString,
    // 			b: ArrayOf(UserStepSouvenirBlurbTemplate)
    // 		}
    public class UserStepSouvenirTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TEXT_NAME = "t";
        private const string BLURBS_NAME = "b";


        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var text = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_NAME, context);
            // ReadManyKnown here pairs with WriteManyKnownAsync in ToJson, so each element is a
            // UserStepSouvenirBlurbTemplate carrying its own version tag.
            var blurbs = await reader.ReadManyKnown<UserStepSouvenirBlurbTemplate>(BLURBS_NAME, context);
            return new UserStepSouvenirTemplate(text, blurbs);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var casted = (UserStepSouvenirTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TEXT_NAME, casted.Text, context);
            await writer.WriteManyKnownAsync(BLURBS_NAME, casted.Blurbs, context);
        }
    }
}
