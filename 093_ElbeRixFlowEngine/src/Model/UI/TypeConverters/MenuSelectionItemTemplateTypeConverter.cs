/*
 * Converts menu-selection templates to and from JSON in layout version 1. FromJson reads the
 * prompt, default value, row text, the two empty-option flags, the empty-option text, the key
 * field id and the variable source. It then reads the parent input-interaction section, builds a
 * MenuSelectionItemTemplateContainer and wraps it in a MenuSelectionItemTemplate. ToJson writes
 * the same properties in the same order, so adding a field means changing both methods and usually
 * VERSION as well.
 */
using System.Threading.Tasks;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class MenuSelectionItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string PROMPT_PROPERTY_NAME = "p";
        const string DEFAULT_VALUE_PROPERTY_NAME = "d";
        const string ROW_TEXT_PROPERTY_NAME = "r";
        const string HAS_EMPTY_OPTION_PROPERTY_NAME = "h";
        const string ALLOW_EMPTY_OPTION_PROPERTY_NAME = "a";
        const string EMPTY_OPTION_TEXT_PROPERTY_NAME = "e";
        const string KEY_FIELD_ID_PROPERTY_NAME = "k";
        const string SOURCE_PROPERTY_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // There is a single supported layout, so a tag other than 1 is rejected here instead
            // of being dispatched.
            reader.AssertVersionTag(VERSION);

            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
            var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE_PROPERTY_NAME, context);
            var rowText = await reader.ReadKnownObject<LocalizedTemplateString>(ROW_TEXT_PROPERTY_NAME, context);
            // Two separate booleans are read, and each is stored under its own key. Neither is
            // derived from the other, in either direction.
            var hasEmptyOption = reader.ReadBoolProperty(HAS_EMPTY_OPTION_PROPERTY_NAME);
            var allowEmptyOption = reader.ReadBoolProperty(ALLOW_EMPTY_OPTION_PROPERTY_NAME);
            var emptyOptionText = await reader.ReadKnownObject<LocalizedTemplateString>(EMPTY_OPTION_TEXT_PROPERTY_NAME, context);
            // The key field id is kept as a plain string. Unlike the source, it is not parsed.
            var keyFieldId = reader.ReadStringProperty(KEY_FIELD_ID_PROPERTY_NAME);
            // The source is stored as a type-and-path string, and ParseWithType turns it back into
            // a VariableUsage, mirroring ToTypeAndPathString in ToJson.
            var source = VariableUsage.ParseWithType(reader.ReadStringProperty(SOURCE_PROPERTY_NAME));

            var baseTemplate = await reader.ReadParentAsync(()
                => (new InputInteractionItemTemplateAbstractConverter()).FromJson(reader, context));

            // The arguments are positional, so their order must match the container constructor's
            // parameter order. Swapping the two bool flags would compile without error.
            var result = new MenuSelectionItemTemplateContainer(
                prompt,
                defaultValue,
                rowText,
                hasEmptyOption,
                allowEmptyOption,
                emptyOptionText,
                keyFieldId,
                source,
                baseTemplate);
            return new MenuSelectionItemTemplate(result, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException for any object that is not a
            // MenuSelectionItemTemplate.
            var menuSelectionItemTemplate = (MenuSelectionItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, menuSelectionItemTemplate.Prompt, context);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE_PROPERTY_NAME, menuSelectionItemTemplate.DefaultValue, context);
            await writer.WriteKnownObjectAsync(ROW_TEXT_PROPERTY_NAME, menuSelectionItemTemplate.RowText, context);
            writer.WriteBoolProperty(HAS_EMPTY_OPTION_PROPERTY_NAME, menuSelectionItemTemplate.HasEmptyOption);
            writer.WriteBoolProperty(ALLOW_EMPTY_OPTION_PROPERTY_NAME, menuSelectionItemTemplate.AllowEmptyOption);
            await writer.WriteKnownObjectAsync(EMPTY_OPTION_TEXT_PROPERTY_NAME, menuSelectionItemTemplate.EmptyOptionText, context);
            writer.WriteStringProperty(KEY_FIELD_ID_PROPERTY_NAME, menuSelectionItemTemplate.KeyFieldId);
            writer.WriteStringProperty(SOURCE_PROPERTY_NAME, menuSelectionItemTemplate.Source.ToTypeAndPathString());

            // The parent input-interaction section is written after all of the menu's own fields,
            // matching the read order.
            await writer.WriteParentAsync(() => (new InputInteractionItemTemplateAbstractConverter()).ToJson(menuSelectionItemTemplate, writer, context));
        }
    }
}
