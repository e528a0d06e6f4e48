/*
 * Converts a NonSelectableListRow to and from JSON as its hyperlink string, followed by the shared
 * list-row fields, which ListRowAbstractConverter handles inside the parent section. The
 * ListRowContainer from that converter becomes the parent part of a NonSelectableListRowContainer,
 * and both methods complete synchronously.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class NonSelectableListRowTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string HYPERLINK_NAME = "h";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            NonSelectableListRowContainer container = new(
                reader.ReadStringProperty(HYPERLINK_NAME),
                reader.ReadParent(() => new ListRowAbstractConverter().FromJson(reader, context)));

            return new ValueTask<ITypeConvertable>(new NonSelectableListRow(container, context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            NonSelectableListRow _object = (NonSelectableListRow)canBeParsed;

            writer.WriteVersionTag(VERSION);
            // The hyperlink goes before the parent, matching FromJson, which reads h first and
            // then the list-row fields.
            writer.WriteStringProperty(HYPERLINK_NAME, _object.Hyperlink);
            writer.WriteParent(() => new ListRowAbstractConverter().ToJson(_object, writer, context));

            return default;
        }
    }
}
