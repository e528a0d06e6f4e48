/*
 * Converts a signature item to and from JSON. It writes a version 1 tag and the localized prompt,
 * followed by a parent section holding the input interaction item fields. FromJson wraps the
 * prompt and parent in a SignatureItemTemplateContainer and passes the packing context to the
 * template constructor.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class SignatureItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string PROMPT_PROPERTY_NAME = "p";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
            // The parent section is read after the prompt, matching ToJson, which writes the
            // prompt before calling WriteParentAsync.
            var parent = await reader.ReadParentAsync<InputInteractionItemTemplateContainer>(async () =>
            {
                var converter = new InputInteractionItemTemplateAbstractConverter();
                return await converter.FromJson(reader, context);
            });
            return new SignatureItemTemplate(new SignatureItemTemplateContainer(prompt, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var signatureItemTemplate = (SignatureItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, signatureItemTemplate.Prompt, context);
            await writer.WriteParentAsync(async () =>
            {
                var converter = new InputInteractionItemTemplateAbstractConverter();
                // The signature item itself is handed to the input item converter, which writes
                // the inherited fields.
                await converter.ToJson(signatureItemTemplate, writer, context);
            });
        }
    }
}
