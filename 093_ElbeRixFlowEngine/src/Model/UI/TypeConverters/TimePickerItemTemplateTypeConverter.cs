/*
 * Converts a time picker item to and from JSON. It writes a version 1 tag, the localized prompt, a
 * default value template and the allow-empty flag, then a parent section with the input
 * interaction item fields. FromJson assembles these into a TimePickerItemTemplateContainer and
 * passes the packing context to the template constructor.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class TimePickerItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string PROMPT_PROPERTY_NAME = "p";
        const string DEFAULT_VALUE_PROPERTY_NAME = "d";
        const string ALLOW_EMPTY_PROPERTY_NAME = "a";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
            // The default is a plain TemplateString, not a localized one, so it must be read with
            // that type to match what ToJson writes from DefaultValue.
            var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE_PROPERTY_NAME, context);
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY_PROPERTY_NAME);
            var parent = await reader.ReadParentAsync<InputInteractionItemTemplateContainer>(async () =>
            {
                var converter = new InputInteractionItemTemplateAbstractConverter();
                return await converter.FromJson(reader, context);
            });
            // allowEmpty sits between the default value and the parent, the order in which the
            // container takes its arguments.
            var container = new TimePickerItemTemplateContainer(prompt, defaultValue, allowEmpty, parent);
            return new TimePickerItemTemplate(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var timePickerItemTemplate = (TimePickerItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, timePickerItemTemplate.Prompt, context);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE_PROPERTY_NAME, timePickerItemTemplate.DefaultValue, context);
            writer.WriteBoolProperty(ALLOW_EMPTY_PROPERTY_NAME, timePickerItemTemplate.AllowEmpty);
            // The parent section is written last, after the item's own fields, which is the order
            // FromJson reads them in.
            await writer.WriteParentAsync(async () =>
            {
                var converter = new InputInteractionItemTemplateAbstractConverter();
                await converter.ToJson(timePickerItemTemplate, writer, context);
            });
        }
    }
}
