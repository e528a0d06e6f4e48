/*
 * Reads and writes a single Assignment, which pairs a variable name with a TemplateString
 * expression. Two stored layouts can be read: version 1 keeps the expression as a nested known
 * object, and version 2 keeps it as plain text plus a separate flow script version string.
 * FromJson picks the layout from the stored tag, while ToJson always writes the version 2 layout,
 * so version 1 data takes the newer form once it is saved again.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model.TypeConverters
{    
    public class AssignmentTypeConverter : IJsonTypeConverter
    {
        /// <summary>
        /// The current layout number; it is also the case label that selects FromJsonV2, and it
        /// equals the literal 2 that ToJson writes.
        /// </summary>
        private const int VERSION = 2;

        private const string VARIABLE_NAME_NAME = "v";
        private const string EXPRESSION_NAME = "e";
        private const string FLOWSCRIPT_VERSION_NAME = "fv";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var version = reader.ReadVersionTag();

            ITypeConvertable assignment;

            switch (version)
            {
                case 1:
                    assignment = await FromJsonV1(reader, context);
                    break;
                case VERSION:
                    assignment = FromJsonV2(reader, context);
                    break;
                default:
                    // Any tag other than 1 or 2, including one newer than this code, stops the
                    // read with an InvalidOperationException.
                    throw new System.InvalidOperationException("Unknown version");
            }

            return assignment;
        }

        private async ValueTask<ITypeConvertable> FromJsonV1(IJsonReader reader, PackingContext context)
        {
            var variableName = reader.ReadStringProperty(VARIABLE_NAME_NAME);
            var expression = await reader.ReadKnownObject<TemplateString>(EXPRESSION_NAME, context);

            return new Assignment(variableName, expression);
        }

        private ITypeConvertable FromJsonV2(IJsonReader reader, PackingContext context)
        {
            var variableName = reader.ReadStringProperty(VARIABLE_NAME_NAME);
            // Read before the expression because the TemplateString constructor needs it; ToJson
            // writes these three properties in the same order.
            var flowScriptVersion = (reader.ReadStringProperty(FLOWSCRIPT_VERSION_NAME)).ToEnum<FlowScriptVersion>();
            var expression = new TemplateString(reader.ReadStringProperty(EXPRESSION_NAME), flowScriptVersion);

            return new Assignment(variableName, expression);
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var assignment = (Assignment)canBeParsed;

            writer.WriteVersionTag(2);
            writer.WriteStringProperty(VARIABLE_NAME_NAME, assignment.VariableName);
            writer.WriteStringProperty(FLOWSCRIPT_VERSION_NAME, assignment.Expression.FlowScriptVersion.ToString());
            writer.WriteStringProperty(EXPRESSION_NAME, assignment.Expression.ToString());

            return new ValueTask();
        }
    }
}
