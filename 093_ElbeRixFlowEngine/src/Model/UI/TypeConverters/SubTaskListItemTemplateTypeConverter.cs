/*
 * Converts a sub-task list item to and from JSON. It writes a version 1 tag, the executable
 * identity guid, the list of sub-task templates, and a parent section with the multi-input
 * interaction item fields. FromJson combines these in a SubTaskListItemTemplateContainer and
 * passes the packing context to the template.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters
{
    public class SubTaskListItemTemplateTypeConverter : IJsonTypeConverter
    {
        const int VERSION = 1;
        const string EXECUTABLE_IDENTITY_PROPERTY_NAME = "e";
        const string SUB_TASK_TEMPLATES_PROPERTY_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            var executableIdentity = reader.ReadGuidProperty(EXECUTABLE_IDENTITY_PROPERTY_NAME);
            // ReadMany pairs with WriteMany in ToJson, where the templates are cast to
            // ITypeConvertable. The known-object variants, used elsewhere for fixed types, are not
            // used for this list.
            var items = await reader.ReadMany<SubTaskTemplate>(SUB_TASK_TEMPLATES_PROPERTY_NAME, context);
            var parent = await reader.ReadParentAsync<MultiInputInteractionItemTemplateContainer>(async () =>
            {
                var converter = new MultiInputInteractionItemTemplateAbstractConverter();
                return await converter.FromJson(reader, context);
            });
            return new SubTaskListItemTemplate(new SubTaskListItemTemplateContainer(executableIdentity, items, parent), context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var subTaskListItemTemplate = (SubTaskListItemTemplate)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteGuidProperty(EXECUTABLE_IDENTITY_PROPERTY_NAME, subTaskListItemTemplate.ExecutableIdentity);
            // Cast<ITypeConvertable> only changes the element type that WriteMany receives. A
            // template that does not implement the interface throws InvalidCastException during
            // enumeration.
            await writer.WriteMany(SUB_TASK_TEMPLATES_PROPERTY_NAME, subTaskListItemTemplate.SubTaskTemplates.Cast<ITypeConvertable>(), context);
            await writer.WriteParentAsync(async () =>
            {
                var converter = new MultiInputInteractionItemTemplateAbstractConverter();
                await converter.ToJson(subTaskListItemTemplate, writer, context);
            });
        }
    }
}
