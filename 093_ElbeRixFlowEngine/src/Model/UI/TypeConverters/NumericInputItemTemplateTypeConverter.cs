/*
 * Converts numeric-input templates to and from JSON in layout version 1. The prompt, default value
 * and allow-empty flag are read first, then the parent input-interaction section, and everything
 * is wrapped in a NumericInputItemTemplate. ToJson writes the same fields in the same order.
 */
using System.Threading.Tasks;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class NumericInputItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string PROMPT_PROPERTY_NAME = "p";
        const string DEFAULT_VALUE_PROPERTY_NAME = "d";
        const string ALLOW_EMPTY_PROPERTY_NAME = "a";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Only layout version 1 is accepted, and any other tag is rejected by
            // AssertVersionTag.
            reader.AssertVersionTag(VERSION);

            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
            var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE_PROPERTY_NAME, context);
            // The allow-empty flag is read directly here, with no fallback derived from other
            // fields.
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY_PROPERTY_NAME);

            var baseTemplate = await reader.ReadParentAsync(()
                    => (new InputInteractionItemTemplateAbstractConverter()).FromJson(reader, context));

            var template = new NumericInputItemTemplateContainer(prompt, defaultValue, allowEmpty, baseTemplate);
            var item = new NumericInputItemTemplate(template, context);
#pragma warning disable CS0618 // Type or member is obsolete.
            // The item is returned through the IInteractionItemTemplate interface type, which the
            // caller receives as an ITypeConvertable.
            IInteractionItemTemplate item2 = item;
#pragma warning restore CS0618 // Type or member is obsolete.
            return item2;
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException for any object that is not a
            // NumericInputItemTemplate.
            var numericInputItemTemplate = (NumericInputItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, numericInputItemTemplate.Prompt, context);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE_PROPERTY_NAME, numericInputItemTemplate.DefaultValue, context);
            writer.WriteBoolProperty(ALLOW_EMPTY_PROPERTY_NAME, numericInputItemTemplate.AllowEmpty);

            // The parent section is written last, after this type's own properties, mirroring
            // FromJson.
            await writer.WriteParentAsync(() => (new InputInteractionItemTemplateAbstractConverter()).ToJson(numericInputItemTemplate, writer, context));
        }
    }
}
