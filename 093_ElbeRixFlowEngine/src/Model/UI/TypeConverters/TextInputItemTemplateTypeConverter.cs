/*
 * Converts a text input item to and from JSON under a version 1 tag. The item's own fields come
 * first: the localized prompt and default value, six boolean options, and the keyboard type as
 * text. A parent section with the input interaction item fields follows. FromJson gathers
 * everything into a TextInputItemTemplateContainer, whose constructor takes the values in the
 * order they are read, and passes the packing context to the template.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class TextInputItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        /// <summary>
        /// Each key must stay distinct within this object: "a" and "at" are separate keys, and so
        /// are "p" and "pm".
        /// </summary>
        const string PROMPT_NAME = "p";
        const string DEFAULT_VALUE_NAME = "d";
        const string ALLOW_EMPTY_NAME = "a";
        const string MULTI_LINE_NAME = "m";
        const string FORCE_UPPERCASE_NAME = "f";
        const string ENABLE_SUGGESTIONS_NAME = "e";
        const string AUTO_TRIM_NAME = "at";
        const string PASSWORD_MASK_NAME = "pm";
        const string KEYBOARD_TYPE_NAME = "k";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_NAME, context);
            // The default value here is localized, unlike the time picker, whose default is a
            // plain TemplateString.
            var defaultValue = await reader.ReadKnownObject<LocalizedTemplateString>(DEFAULT_VALUE_NAME, context);
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY_NAME);
            var multiline = reader.ReadBoolProperty(MULTI_LINE_NAME);
            var forceUppercase = reader.ReadBoolProperty(FORCE_UPPERCASE_NAME);
            var enableSuggestions = reader.ReadBoolProperty(ENABLE_SUGGESTIONS_NAME);
            var autoTrim = reader.ReadBoolProperty(AUTO_TRIM_NAME);
            var passwordMask = reader.ReadBoolProperty(PASSWORD_MASK_NAME);
            // The keyboard type is stored as its ToString text and turned back with ToEnum.
            // Renaming an InputKeyboardType member changes both what is written and what ToEnum
            // must match.
            var keyboardType = reader.ReadStringProperty(KEYBOARD_TYPE_NAME).ToEnum<InputKeyboardType>();
            var parent = await reader.ReadParentAsync<InputInteractionItemTemplateContainer>(async () =>
            {
                var converter = new InputInteractionItemTemplateAbstractConverter();
                return await converter.FromJson(reader, context);
            });
            // The arguments follow the read order. The six flags, allowEmpty through passwordMask,
            // must stay in the positions the container constructor expects, because swapping two
            // bools still compiles.
            return new TextInputItemTemplate(new TextInputItemTemplateContainer(prompt, defaultValue, allowEmpty,
                multiline, forceUppercase, enableSuggestions, autoTrim, passwordMask, keyboardType, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var textInputItemTemplate = (TextInputItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            await writer.WriteKnownObjectAsync(PROMPT_NAME, textInputItemTemplate.Prompt, context);
            await writer.WriteKnownObjectAsync(DEFAULT_VALUE_NAME, textInputItemTemplate.DefaultValue, context);
            writer.WriteBoolProperty(ALLOW_EMPTY_NAME, textInputItemTemplate.AllowEmpty);
            writer.WriteBoolProperty(MULTI_LINE_NAME, textInputItemTemplate.Multiline);
            writer.WriteBoolProperty(FORCE_UPPERCASE_NAME, textInputItemTemplate.ForceUppercase);
            writer.WriteBoolProperty(ENABLE_SUGGESTIONS_NAME, textInputItemTemplate.EnableSuggestions);
            writer.WriteBoolProperty(AUTO_TRIM_NAME, textInputItemTemplate.AutoTrim);
            writer.WriteBoolProperty(PASSWORD_MASK_NAME, textInputItemTemplate.PasswordMask);
            writer.WriteStringProperty(KEYBOARD_TYPE_NAME, textInputItemTemplate.KeyboardType.ToString());
            await writer.WriteParentAsync(async () =>
            {
                var converter = new InputInteractionItemTemplateAbstractConverter();
                await converter.ToJson(textInputItemTemplate, writer, context);
            });
        }
    }
}
