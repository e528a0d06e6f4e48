/*
 * Serializes a TimePickerItem to and from JSON under one-letter property keys, handing the parent
 * input part to InputInteractionItemAbstractConverter inside a parent section. Reading accepts two
 * formats chosen by a leading version tag, while writing always emits version 2. A record read as
 * version 1 is therefore saved back as version 2.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    using System.Threading.Tasks;
    using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Serialization;
    using ElbeRix.Framework.Serialization.Manual;

    public class TimePickerItemTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// This is the format that ToJson writes. When the property layout changes, raise it and
        /// add a matching case in FromJson, which throws for any tag it has no case for.
        /// </summary>
        private const int VERSION = 2;
        private const string VALUE_NAME = "v";
        private const string INITIAL_VALUE_NAME = "i";
        private const string PROMPT_NAME = "p";
        private const string ALLOW_EMPTY_NAME = "a";

        public ValueTask<ITypeConvertable> FromJson(
            IJsonReader reader,
            PackingContext context)
        {
            // A tag of 1 goes to FromJsonV1, a tag of 2 goes to FromJsonV2, and a tag of 3 falls
            // to default and throws. Both readers are synchronous, so each result is wrapped in an
            // already-completed ValueTask.
            int version = reader.ReadVersionTag();
            switch (version)
            {
                case 1:
                    return new ValueTask<ITypeConvertable>(this.FromJsonV1(reader, context));
                case 2:
                    return new ValueTask<ITypeConvertable>(this.FromJsonV2(reader, context));
                default:
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        private ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var value = reader.ReadStringProperty(VALUE_NAME);
            // Version 1 has no "i" key, so nothing is read for it and the item gets an empty
            // initial value instead.
            var initialValue = "";
            var prompt = reader.ReadStringProperty(PROMPT_NAME);
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY_NAME);
            var inputInteractionItemContainer = reader.ReadParent<InputInteractionItemContainer>(() => new InputInteractionItemAbstractConverter().FromJson(reader, context));
            return new TimePickerItem(new TimePickerItemContainer(value, initialValue, prompt, allowEmpty, inputInteractionItemContainer), context);
        }

        private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            // The properties are read in the order ToJson writes them: v, i, p, a, then the parent
            // section.
            var value = reader.ReadStringProperty(VALUE_NAME);
            var initialValue = reader.ReadStringProperty(INITIAL_VALUE_NAME);
            var prompt = reader.ReadStringProperty(PROMPT_NAME);
            var allowEmpty = reader.ReadBoolProperty(ALLOW_EMPTY_NAME);
            var inputInteractionItemContainer = reader.ReadParent<InputInteractionItemContainer>(() => new InputInteractionItemAbstractConverter().FromJson(reader, context));
            return new TimePickerItem(new TimePickerItemContainer(value, initialValue, prompt, allowEmpty, inputInteractionItemContainer), context);
        }

        public ValueTask ToJson(
            ITypeConvertable canBeParsed,
            IJsonWriter writer,
            PackingContext context)
        {
            // The cast throws InvalidCastException for any other ITypeConvertable, so only a
            // TimePickerItem may be passed here.
            var timePickerItem = (TimePickerItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(VALUE_NAME, timePickerItem.Value);
            writer.WriteStringProperty(INITIAL_VALUE_NAME, timePickerItem.InitialValue);
            writer.WriteStringProperty(PROMPT_NAME, timePickerItem.Prompt);
            writer.WriteBoolProperty(ALLOW_EMPTY_NAME, timePickerItem.AllowEmpty);
            // The parent section is written last, after the four own properties, which matches
            // where both readers expect it. The item object itself is handed to the abstract
            // converter.
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(timePickerItem, writer, context));
            // Every write above is synchronous, so a completed ValueTask is returned.
            return default(ValueTask);
        }
    }
}
