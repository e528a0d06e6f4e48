/*
 * Reads and writes a header item as version 1 JSON: its text followed by the base interaction
 * section. Both methods run synchronously and return ValueTask results that are already complete.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class HeaderItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string TEXT_NAME = "t";
        /// <summary>
        /// The text is read as the first constructor argument, before the parent section, which
        /// matches the order in ToJson. This header uses the base interaction converter, not the
        /// input variant.
        /// </summary>
        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new ValueTask<ITypeConvertable>(new HeaderItem(
                new HeaderItemContainer(
                reader.ReadStringProperty(TEXT_NAME), reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))), context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var headerItem = (HeaderItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(TEXT_NAME, headerItem.Text);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(headerItem, writer, context));

            // Nothing is awaited here, so a default, already completed ValueTask is returned.
            return new ValueTask();
        }
    }
}
