/*
 * Converts a LocationInputItem to and from JSON as a prompt, a value string, an allow-failure flag
 * and a failure text, followed by the InputInteractionItem base fields in the parent section. Only
 * one version exists, so FromJson checks the tag against VERSION instead of dispatching. Both
 * methods run synchronously and return completed ValueTasks.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class LocationInputItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string PROMPT_NAME = "p";
        private const string VALUE_NAME = "v";
        private const string ALLOW_FAILURE_NAME = "a";
        private const string FAILURE_TEXT_NAME = "f";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Left-to-right evaluation of the arguments reads p, v, a, f and then the parent,
            // which is the order ToJson writes them. A field added here goes at the same position
            // in ToJson.
            LocationInputItemContainer container = new(
                reader.ReadStringProperty(PROMPT_NAME),
                reader.ReadStringProperty(VALUE_NAME),
                reader.ReadBoolProperty(ALLOW_FAILURE_NAME),
                reader.ReadStringProperty(FAILURE_TEXT_NAME),
                reader.ReadParent(() => new InputInteractionItemAbstractConverter().FromJson(reader, context)));

            return new ValueTask<ITypeConvertable>(new LocationInputItem(container, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            LocationInputItem _object = (LocationInputItem)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(PROMPT_NAME, _object.Prompt);
            writer.WriteStringProperty(VALUE_NAME, _object.Value);
            writer.WriteBoolProperty(ALLOW_FAILURE_NAME, _object.AllowFailure);
            writer.WriteStringProperty(FAILURE_TEXT_NAME, _object.FailureText);
            writer.WriteParent(() => new InputInteractionItemAbstractConverter().ToJson(_object, writer, context));

            return default;
        }
    }
}
