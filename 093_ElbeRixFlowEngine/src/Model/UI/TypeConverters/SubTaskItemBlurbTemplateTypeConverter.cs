/*
 * Converts a sub-task blurb, a pair of localized title and value templates, to and from JSON under
 * a version 1 tag. Unlike the item converters it has no parent section, so the two keys are its
 * whole payload.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class SubTaskItemBlurbTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string TITLE = "t";
        const string VALUE = "v";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var title = await reader.ReadKnownObject<LocalizedTemplateString>(TITLE, context);
            var value = await reader.ReadKnownObject<LocalizedTemplateString>(VALUE, context);
            return new SubTaskItemBlurbTemplate(title, value);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var binaryInputTemplate = (SubTaskItemBlurbTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TITLE, binaryInputTemplate.Title, context);
            // Value follows title, the same order in which FromJson reads them.
            await writer.WriteKnownObjectAsync(VALUE, binaryInputTemplate.Value, context);
        }
    }
}
