using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    /// <summary>
    /// Handles reading and writing <see cref="CheckBoxItem" /> objects from a JSON representation.
    /// </summary>
    public class CheckBoxItemTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Version 2 of this converter.
        /// </summary>
        private const int VERSION = 2;

        //Root
        private const string VALUE_NAME = "v";
        /// <summary>
        /// Short property keys keep the saved JSON compact; changing any of them breaks reading of
        /// sessions already stored under the old key.
        /// </summary>
        private const string PROMPT_NAME = "p";
        private const string INITIAL_VALUE = "i";

        /// <inherit />
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The version tag is read before anything else, so each FromJsonV* method starts at
            // the first property of that layout.
            var version = reader.ReadVersionTag();
            switch (version)
            {
                // Version 1 data predates the initial value and is still read, so stored sessions
                // survive upgrades.
                case 1:
                    return new ValueTask<ITypeConvertable>(FromJsonV1(reader, context));
                case 2:
                    return new ValueTask<ITypeConvertable>(FromJsonV2(reader, context));
                default:
                    // An unknown version fails loudly rather than guessing at a layout it cannot
                    // read.
                    throw new ProgrammerSanityException($"Unknown version {version}");
            }
        }

        /// <summary>
        /// Reads a version 2 object from a JSON representation.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="context">The context to read in.</param>
        /// <returns></returns>
        public ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            return new CheckBoxItem(new CheckBoxItemContainer(
                prompt: reader.ReadStringProperty(PROMPT_NAME),
                value: reader.ReadBoolProperty(VALUE_NAME),
                initialValue: reader.ReadBoolProperty(INITIAL_VALUE),
                parent: reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))), context);
        }

        /// <summary>
        /// Reads a version 1 object from a JSON representation.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="context">The context to read in.</param>
        /// <returns></returns>
        public ITypeConvertable FromJsonV1(IJsonReader reader, PackingContext context)
        {
            // Version 1 stored no initial value, so it falls back to false.
            return new CheckBoxItem(new CheckBoxItemContainer(
                prompt: reader.ReadStringProperty(PROMPT_NAME),
                value: reader.ReadBoolProperty(VALUE_NAME),
                initialValue: default,
                parent: reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context))), context);
        }

        /// <inherit />
        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws if this converter is handed any type other than CheckBoxItem.
            var checkbox = (CheckBoxItem)canBeParsed;
            // ToJson always writes the newest version, so anything saved again is upgraded to
            // version 2.
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_NAME, checkbox.Prompt);
            writer.WriteBoolProperty(VALUE_NAME, checkbox.Value);
            writer.WriteBoolProperty(INITIAL_VALUE, checkbox.InitialValue);
            // The parent's fields are written last; FromJsonV1 and FromJsonV2 read the parent last
            // too, so the order must stay matched.
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(checkbox, writer, context));
            return new ValueTask();
        }
    }
}
