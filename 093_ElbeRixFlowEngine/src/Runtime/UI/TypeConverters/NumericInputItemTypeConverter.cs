/*
 * Turns a numeric input item into versioned JSON and back, storing the current and initial numbers
 * as invariant-culture strings. ToJson always writes version 2 in this order: value, initial
 * value, prompt, then the inherited input-interaction fields in a nested parent block. FromJson
 * reads the version tag and hands off to a reader for that version. Version 1 data has no initial
 * value, so it is rebuilt with null there.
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
    public class NumericInputItemTypeConverter : IJsonTypeConverter
    {
        private const Int32 VERSION = 2; //adding {...:{'v'...->{...:{'i':'...','v':'...

        private const String PROMPT_NAME = "p";
        private const String VALUE_NAME = "v";
        private const String INITIAL_VALUE_NAME = "i";

        /// <summary>
        /// Any tag other than 1 or 2 throws ProgrammerSanityException, so data in an unknown format
        /// fails immediately instead of being misread.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();
            ITypeConvertable value;

            switch (version)
            {
                case 1: value = FromJsonV1(reader, context); break;
                case VERSION: value = FromJsonV2(reader, context); break;
                default: throw new ProgrammerSanityException($"Unknown version {version}");
            }

            return new ValueTask<ITypeConvertable>(value);
        }

        /// <summary>
        /// Reads properties in the same order ToJson writes them. The container arguments are
        /// evaluated left to right, so the prompt is read before the parent block.
        /// </summary>
        private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var value = reader.ReadStringProperty(VALUE_NAME);
            var initialValue = reader.ReadStringProperty(INITIAL_VALUE_NAME);
            return new NumericInputItem(
                new NumericInputItemContainer(
                    reader.ReadStringProperty(PROMPT_NAME),
                    Parse(value),
                    Parse(initialValue),
                    reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))),
                context);
        }

        /// <summary>
        /// Version 1 had no initial value property, so null is passed for it.
        /// </summary>
        private ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var value = reader.ReadStringProperty(VALUE_NAME);
            return new NumericInputItem(
                new NumericInputItemContainer(
                    reader.ReadStringProperty(PROMPT_NAME), 
                    Parse(value),
                    null,
                    reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))),
                context);
        }

        /// <summary>
        /// A null string stays null, which is how ToJson records an unset number. Other strings are
        /// parsed in the invariant culture to match ToJson, so "1.5" reads as 1.5 whatever the
        /// machine's culture. A malformed string throws.
        /// </summary>
        private decimal? Parse(String valueString)
        {
            return valueString == null ? null : Decimal.Parse(valueString, CultureInfo.InvariantCulture);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (NumericInputItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(VALUE_NAME, item.Value?.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty(INITIAL_VALUE_NAME, item.InitialValue?.ToString(CultureInfo.InvariantCulture));
            writer.WriteStringProperty(PROMPT_NAME, item.Prompt);
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(item, writer, context));
            return new ValueTask();
        }
    }
}
