/*
 * Converts a LinkItem to and from JSON as three strings (large text, small text and URI), followed
 * by the fields of its InteractionItem base, which InteractionItemAbstractConverter handles inside
 * the parent section. Nothing is awaited, so both methods finish synchronously and hand back an
 * already completed ValueTask.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class LinkItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string LARGE_TEXT_NAME = "l";
        private const string SMALL_TEXT_NAME = "s";
        private const string URI_NAME = "u";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // C# evaluates these arguments left to right, so the properties are read in the same
            // l, s, u, parent order that ToJson writes them.
            LinkItemContainer container = new(
                reader.ReadStringProperty(LARGE_TEXT_NAME),
                reader.ReadStringProperty(SMALL_TEXT_NAME),
                reader.ReadStringProperty(URI_NAME),
                reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context)));

            return new ValueTask<ITypeConvertable>(new LinkItem(container, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            LinkItem _object = (LinkItem)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(LARGE_TEXT_NAME, _object.LargeText);
            writer.WriteStringProperty(SMALL_TEXT_NAME, _object.SmallText);  
            writer.WriteStringProperty(URI_NAME, _object.URI);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(_object, writer, context));

            return default;
        }
    }
}
