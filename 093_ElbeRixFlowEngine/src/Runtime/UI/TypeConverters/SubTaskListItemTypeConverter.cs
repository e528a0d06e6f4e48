/*
 * Converts a sub task list item to and from version 1 JSON. Its sub tasks are written as a list of
 * objects, then the multi-input interaction fields follow in a parent block through
 * MultiInputInteractionItemAbstractConverter.
 */
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class SubTaskListItemTypeConverter : IJsonTypeConverter
    {
        private const Int32 VERSION = 1;

        private const String SUB_TASKS_PROPERTY_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            return new SubTaskListItem(
                new SubTaskListItemContainer(
                    await reader.ReadMany<SubTask>(SUB_TASKS_PROPERTY_NAME, context),
                    reader.ReadParent(() => new MultiInputInteractionItemAbstractConverter().FromJson(reader, context))),
                context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var item = (SubTaskListItem)canBeParsed;
            writer.WriteVersionTag(VERSION);
            // The sub tasks are cast to ITypeConvertable to match the sequence type WriteMany
            // takes.
            await writer.WriteMany(SUB_TASKS_PROPERTY_NAME, item.SubTasks.Cast<ITypeConvertable>(), context);
            writer.WriteParent(() => new MultiInputInteractionItemAbstractConverter().ToJson(item, writer, context));

        }
    }
}
