/*
 * Reads and writes an image viewer item as version 1 JSON: a single URI string followed by the
 * base interaction section. Both methods complete synchronously.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class ImageViewerItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string URI_PROPERTY_NAME = "u";

        /// <summary>
        /// The URI is read before the parent section because it is the first constructor argument,
        /// and this matches the write order.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            return new ValueTask<ITypeConvertable>(new ImageViewerItem(
                new ImageViewerItemContainer(
                reader.ReadStringProperty(URI_PROPERTY_NAME), reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))), context));
        }

        /// <summary>
        /// The cast throws InvalidCastException for other types. The method returns an already
        /// completed ValueTask.
        /// </summary>
        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var imageViewerItem = (ImageViewerItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(URI_PROPERTY_NAME, imageViewerItem.URI);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(imageViewerItem, writer, context));

            return new ValueTask();
        }
    }
}
