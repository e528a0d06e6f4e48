/*
 * Converts a static text item, a single text string, to and from version 1 JSON. The common
 * interaction-item fields are nested in a parent block through InteractionItemAbstractConverter,
 * and both methods complete synchronously.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class StaticTextItemTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const String TEXT_NAME = "t";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // The text is read before the parent block, matching ToJson. Any version other than 1
            // fails AssertVersionTag.
            reader.AssertVersionTag(VERSION);
            return new ValueTask<ITypeConvertable>(new StaticTextItem(
                new StaticTextItemContainer(
                    reader.ReadStringProperty(TEXT_NAME),
                    reader.ReadParent(() => new InteractionItemAbstractConverter().FromJson(reader, context))),
                context));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (StaticTextItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(TEXT_NAME, item.Text);
            writer.WriteParent(() => new InteractionItemAbstractConverter().ToJson(item, writer, context));
            return new ValueTask();
        }
    }
}
