/*
 * Converts a record field item (a label, a text and a large-font flag) to and from version 1 JSON.
 * The common interaction-item fields are nested in a parent block through
 * InteractionItemAbstractConverter. Both directions run synchronously and return already-completed
 * value tasks.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class RecordFieldItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string LABEL_NAME = "l";
        private const string TEXT_NAME = "t";
        private const string USE_LARGE_FONT_NAME = "u";

        /// <summary>
        /// Arguments are evaluated left to right, so the label, text and flag are read before the
        /// parent block, the same order ToJson writes them. Any version other than 1 fails the
        /// assertion.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new ValueTask<ITypeConvertable>(new RecordFieldItem(
                new RecordFieldItemContainer(
                    reader.ReadStringProperty(LABEL_NAME),
                    reader.ReadStringProperty(TEXT_NAME),
                    reader.ReadBoolProperty(USE_LARGE_FONT_NAME),
                    reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))),
                context));
        }

        /// <summary>
        /// The cast throws InvalidCastException if another item type is passed in.
        /// </summary>
        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (RecordFieldItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(LABEL_NAME, item.Label);
            writer.WriteStringProperty(TEXT_NAME, item.Text);
            writer.WriteBoolProperty(USE_LARGE_FONT_NAME, item.UseLargeFont);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(item, writer, context));
            return new ValueTask();
        }
    }
}
