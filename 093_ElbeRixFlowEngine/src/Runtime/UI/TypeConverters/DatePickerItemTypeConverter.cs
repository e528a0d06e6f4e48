/*
 * Converts a date picker item to and from JSON. The current value and the initial value are kept
 * as invariant-culture date strings, next to the prompt, the allow-empty flag and the shared
 * input-item fields from InputInteractionItemAbstractConverter. Writing always emits version 2,
 * and reading dispatches on the stored tag. Version 1 payloads hold no initial value, so they get
 * default(DateTime), which is DateTime.MinValue. Both read paths are synchronous, and FromJson
 * wraps their results in a ValueTask.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    /// <summary>
    /// Handles reading and writing <see cref="DatePickerItem" /> objects from a JSON representation.
    /// </summary>
    public class DatePickerItemTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version 2 of this converter.
        /// </summary>
        private const int VERSION = 2;

        //Root
        private const string VALUE_NAME = "v";
        private const string INITIAL_VALUE_PROPERTY_NAME = "iv";
        private const string PROMPT_NAME = "p";
        private const string ALLOW_EMPTY_NAME = "a";

        /// <inherit />
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            switch (version)
            {
                case 1:
                    return new ValueTask<ITypeConvertable>(FromJsonV1(reader, context));
                case 2:
                    return new ValueTask<ITypeConvertable>(FromJsonV2(reader, context));
                default:
                    // Tags other than 1 or 2 throw, so data stored with a higher tag can't be read
                    // by this code.
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        /// <summary>
        /// Reads a version 1 object from a JSON representation.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="context">The context to read in.</param>
        /// <returns></returns>
        private ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // Parsing with the invariant culture matches the culture ToJson formats with, so the
            // stored text reads the same whatever the machine's culture. DateTime.Parse throws if
            // the text is not a date.
            return new DatePickerItem(new DatePickerItemContainer(
                value: DateTime.Parse(reader.ReadStringProperty(VALUE_NAME), CultureInfo.InvariantCulture),
                initialValue: default,
                prompt: reader.ReadStringProperty(PROMPT_NAME),
                allowEmpty: reader.ReadBoolProperty(ALLOW_EMPTY_NAME),
                parent: reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))), context);
        }

        /// <summary>
        /// Reads a version 2 object from a JSON representation.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="context">The context to read in.</param>
        /// <returns></returns>
        private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            // Fields are read in the order ToJson writes them: value, prompt, allow-empty flag,
            // initial value, then the parent.
            var value = DateTime.Parse(reader.ReadStringProperty(VALUE_NAME), CultureInfo.InvariantCulture);
            var prompt = reader.ReadStringProperty(PROMPT_NAME);
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY_NAME);
            // Unlike in version 1, the initial value text also goes through DateTime.Parse, so it
            // must hold a valid date.
            var initialValue = DateTime.Parse(reader.ReadStringProperty(INITIAL_VALUE_PROPERTY_NAME), CultureInfo.InvariantCulture);

            var parent = reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context));

            return new DatePickerItem(new DatePickerItemContainer(
                value: value,
                initialValue: initialValue,
                prompt: prompt,
                allowEmpty: allowEmpty,
                parent: parent), context);
        }

        /// <inherit />
        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var datePicker = (DatePickerItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            // Formatting with the invariant culture keeps the stored text independent of the
            // current culture, so FromJsonV2 can parse it back with the same culture.
            writer.WriteStringProperty(VALUE_NAME, datePicker.Value.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty(PROMPT_NAME, datePicker.Prompt);
            writer.WriteBoolProperty(ALLOW_EMPTY_NAME, datePicker.AllowEmpty);
            writer.WriteStringProperty(INITIAL_VALUE_PROPERTY_NAME, datePicker.InitialValue.ToString(CultureInfo.InvariantCulture));
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(datePicker, writer, context));
            return new ValueTask();
        }
    }
}
