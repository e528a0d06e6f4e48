/*
 * Converts a header item template to and from JSON. ToJson writes version tag 1 and the localized
 * text template, then the interaction-item base fields through
 * InteractionItemTemplateAbstractConverter. FromJson asserts tag 1 and reads the two in that same
 * order before wrapping them in a HeaderItemTemplateContainer.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class HeaderItemTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TEXT_TEMPLATE_NAME = "t";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var textTemplate = await reader.ReadKnownObject<LocalizedTemplateString>(TEXT_TEMPLATE_NAME, context);
            // The parent is read after the text template, in the same order ToJson uses, so keep
            // both methods in step when the order changes.
            var parent = await reader.ReadParentAsync(() => new InteractionItemTemplateAbstractConverter().FromJson(reader, context));

            return new HeaderItemTemplate(new HeaderItemTemplateContainer(textTemplate, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            HeaderItemTemplate headerItemTemplate = (HeaderItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(TEXT_TEMPLATE_NAME, headerItemTemplate.TextTemplate, context);
            await writer.WriteParentAsync(() => new InteractionItemTemplateAbstractConverter().ToJson(headerItemTemplate, writer, context));
        }
    }
}
