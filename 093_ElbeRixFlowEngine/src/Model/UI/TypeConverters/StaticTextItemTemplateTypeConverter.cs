/*
 * Converts a static text item to and from JSON. It writes a version 1 tag, the localized text
 * template under "t", and then a parent section with the plain interaction item fields rather than
 * the input item fields. FromJson builds a StaticTextItemTemplateContainer from both and passes
 * the packing context to the template.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class StaticTextItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string TEXT_TEMPLATE_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // This value is held in a variable named prompt, but ToJson writes it from
            // TextTemplate. Both sides use the "t" key.
            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_TEMPLATE_NAME, context);
            var parent = await reader.ReadParentAsync<InteractionItemTemplateContainer>(async () =>
            {
                var converter = new InteractionItemTemplateAbstractConverter();
                return await converter.FromJson(reader, context);
            });
            return new StaticTextItemTemplate(new StaticTextItemTemplateContainer(prompt, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var staticTextItemTemplate = (StaticTextItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TEXT_TEMPLATE_NAME, staticTextItemTemplate.TextTemplate, context);
            await writer.WriteParentAsync(async () =>
            {
                var converter = new InteractionItemTemplateAbstractConverter();
                // The item is passed as itself, so the interaction item converter writes the base
                // fields inside the parent section.
                await converter.ToJson(staticTextItemTemplate, writer, context);
            });
        }
    }
}
