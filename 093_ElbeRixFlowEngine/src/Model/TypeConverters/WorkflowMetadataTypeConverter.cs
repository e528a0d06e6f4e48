/*
 * Converts WorkflowMetadata to and from JSON. After a version tag, it writes title, description
 * and category as nested localized template objects, then theme color and icon identifier as plain
 * string properties. FromJson reads the same keys in the same order and passes them to the
 * WorkflowMetadata constructor.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class WorkflowMetadataTypeConverter : IJsonTypeConverter
    {
        private const string TITLE_NAME = "t";
        private const string DESCRIPTION_NAME = "d";
        private const string CATEGORY_NAME = "c";
        private const string THEME_COLOR_NAME = "tc";
        private const string ICON_IDENTIFIER_NAME = "i";
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader,
                                                          PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var title = await reader.ReadKnownObject<Flow.Engine.Text.LocalizedTemplateString>(TITLE_NAME, context);
            var description = await reader.ReadKnownObject<Flow.Engine.Text.LocalizedTemplateString>(DESCRIPTION_NAME, context);
            var category = await reader.ReadKnownObject<Flow.Engine.Text.LocalizedTemplateString>(CATEGORY_NAME, context);
            // Theme color and icon identifier are plain strings rather than nested objects, so
            // they are read without awaiting.
            var themeColor = reader.ReadStringProperty(THEME_COLOR_NAME);
            var iconIdentifier = reader.ReadStringProperty(ICON_IDENTIFIER_NAME);

            return new WorkflowMetadata(title, description, category, themeColor, iconIdentifier);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // Throws InvalidCastException for any other type, so this converter can only be used
            // for WorkflowMetadata.
            var workflowMetadata = (WorkflowMetadata)canBeParsed;

            writer.WriteVersionTag(VERSION);

            await writer.WriteKnownObjectAsync(TITLE_NAME, workflowMetadata.Title, context);
            await writer.WriteKnownObjectAsync(DESCRIPTION_NAME, workflowMetadata.Description, context);
            await writer.WriteKnownObjectAsync(CATEGORY_NAME, workflowMetadata.Category, context);
            // These keys must stay equal to the ones FromJson reads; renaming a constant breaks
            // reading of data that was written before.
            writer.WriteStringProperty(THEME_COLOR_NAME, workflowMetadata.ThemeColor);
            writer.WriteStringProperty(ICON_IDENTIFIER_NAME, workflowMetadata.IconIdentifier);
        }
    }
}
