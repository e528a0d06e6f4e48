/*
 * Converts check box item templates to and from versioned JSON: version tag, shared
 * input-interaction parent block, localized prompt, default value template and the must-be-checked
 * flag, read and written in the same order.
 */
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class CheckBoxItemTemplateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string PROMPT = "p";
        private const string DEFAULT_VALUE = "dv";
        /// <summary>
        /// Unlike the default value, this key holds a plain boolean rather than a template string.
        /// </summary>
        private const string MUST_BE_CHECKED = "mbc";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
			// The parent block is read before the check box fields because ToJson writes it first.
			InputInteractionItemTemplateContainer parent = await reader.ReadParentAsync(() => new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));
            LocalizedTemplateString prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT, context);
            // The default value is a TemplateString rather than a bool, so it is kept here as an
            // unresolved template.
            TemplateString defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE, context);
            bool mustBeChecked = reader.ReadBoolProperty(MUST_BE_CHECKED);

            return new CheckBoxItemTemplate(new CheckBoxItemTemplateContainer(prompt, defaultValue, mustBeChecked, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            CheckBoxItemTemplate checkBoxTemplate = (CheckBoxItemTemplate)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new InputInteractionItemTemplateAbstractConverter().ToJson(checkBoxTemplate, writer, context));
            await writer.WriteKnownObjectAsync(PROMPT, checkBoxTemplate.Prompt, context);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE, checkBoxTemplate.DefaultValue, context);
            writer.WriteBoolProperty(MUST_BE_CHECKED, checkBoxTemplate.MustBeChecked);
        }
    }
}
