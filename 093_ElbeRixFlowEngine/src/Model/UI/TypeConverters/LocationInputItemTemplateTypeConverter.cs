/*
 * Converts location-input templates to and from JSON in a single layout, version 1. FromJson reads
 * the prompt, default value, failure text and allow-failure flag, then the parent
 * input-interaction section, and wraps them in a container used to build a
 * LocationInputItemTemplate. ToJson writes the same fields in the same order and then the parent
 * section.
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
    public class LocationInputItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string PROMPT_PROPERTY_NAME = "p";
        const string DEFAULT_VALUE_PROPERTY_NAME = "d";
        const string FAILURE_TEXT_PROPERTY_NAME = "f";
        const string ALLOW_FAILURE_PROPERTY_NAME = "a";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Only version 1 is accepted. Unlike the list-selection converter there is no version
            // switch, so any other tag is rejected by AssertVersionTag.
            reader.AssertVersionTag(VERSION);

            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
            var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE_PROPERTY_NAME, context);
            var failureText = await reader.ReadKnownObject<LocalizedTemplateString>(FAILURE_TEXT_PROPERTY_NAME, context);
            var allowFailure = reader.ReadBoolProperty(ALLOW_FAILURE_PROPERTY_NAME);

            // The parent section follows this type's own fields, and the base converter reads it
            // into the container passed as baseTemplate.
            var baseTemplate = await reader.ReadParentAsync(()
                => (new InputInteractionItemTemplateAbstractConverter()).FromJson(reader, context));

            var template = new LocationInputItemTemplateContainer(prompt, defaultValue, failureText, allowFailure, baseTemplate);
            return new LocationInputItemTemplate(template, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException for any object that is not a
            // LocationInputItemTemplate.
            var locationInputTemplate = (LocationInputItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, locationInputTemplate.Prompt, context);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE_PROPERTY_NAME, locationInputTemplate.DefaultValue, context);
            await writer.WriteKnownObjectAsync(FAILURE_TEXT_PROPERTY_NAME, locationInputTemplate.FailureText, context);
            writer.WriteBoolProperty(ALLOW_FAILURE_PROPERTY_NAME, locationInputTemplate.AllowFailure);

            // The parent section is written last, matching the read order in FromJson.
            await writer.WriteParentAsync(() => (new InputInteractionItemTemplateAbstractConverter()).ToJson(locationInputTemplate, writer, context));
        }
    }
}
