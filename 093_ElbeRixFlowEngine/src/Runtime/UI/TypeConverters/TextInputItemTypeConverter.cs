/*
 * Converts a text input item (a prompt with current and initial values) to and from JSON. The
 * input-interaction fields go in a parent block through InputInteractionItemAbstractConverter.
 * ToJson always writes version 2. FromJson also accepts version 1 data, which started with the
 * prompt property instead of a version tag and had no initial value.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class TextInputItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 2;
        private const String PROMPT_PROPERTY_NAME = "p";
        private const String VALUE_PROPERTY_NAME = "v";
        private const String INITIAL_VALUE_PROPERTY_NAME = "i";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // ReadVersionTagOrStringProperty returns either the version number or the prompt, and
            // Match picks the branch. A tag of 2 goes to FromJsonV2, and any other tag, including
            // 1, throws. A prompt such as "Name?" means version 1 data and is passed on to
            // FromJsonV1.
            return new ValueTask<ITypeConvertable>(
                reader.ReadVersionTagOrStringProperty(PROMPT_PROPERTY_NAME).Match(
                    version => version == VERSION ? FromJsonV2(reader, context) : throw new ProgrammerSanityException($"Unknown version {version}"),
                    prompt => FromJsonV1(prompt, reader, context)));
        }

        /// <summary>
        /// The prompt is read by name here because on this path the first value consumed was the
        /// version tag.
        /// </summary>
        private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            return new TextInputItem(
                new TextInputItemContainer(
                    reader.ReadStringProperty(PROMPT_PROPERTY_NAME), 
                    reader.ReadStringProperty(VALUE_PROPERTY_NAME),
                    reader.ReadStringProperty(INITIAL_VALUE_PROPERTY_NAME),
                    reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))),
                context);
        }

        /// <summary>
        /// The prompt was already consumed while looking for a version tag, so it arrives as a
        /// parameter. Version 1 has no initial value, so it is set to an empty string.
        /// </summary>
        private ITypeConvertable FromJsonV1(String prompt, IJsonReader reader, PackingContext context)
        {
            return new TextInputItem(
                new TextInputItemContainer(
                    prompt,
                    reader.ReadStringProperty(VALUE_PROPERTY_NAME),
                    "",
                    reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))),
                context);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (TextInputItem)canBeParsed;
            // Always writes the current version, so data loaded from version 1 is saved back as
            // version 2.
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_PROPERTY_NAME, item.Prompt);
            writer.WriteStringProperty(VALUE_PROPERTY_NAME, item.Value);
            writer.WriteStringProperty(INITIAL_VALUE_PROPERTY_NAME, item.InitialValue);
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(item, writer, context));
            return new ValueTask();
        }
    }
}
