/*
 * Serializes a VariableMapping tree in this order: a version tag, the variable name, its type, the
 * mapping expression, then the child mappings as a list of known objects. Reading follows the same
 * order into a new VariableMapping whose Childs holds the children.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class VariableMappingTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string VARIABLE_NAME_NAME = "vn";
        private const string VARIABLE_TYPE_NAME = "vt";
        private const string MAPPING_EXPRESSION_NAME = "m";
        private const string CHILDREN_NAME = "c";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            var variableName = reader.ReadStringProperty(VARIABLE_NAME_NAME);
            // The enum is stored by member name. Renaming a VariableType member breaks reading
            // older data, and Enum.Parse throws ArgumentException for a name it does not know.
            var variableType = (WorkflowVariable.VariableType)Enum.Parse(typeof(WorkflowVariable.VariableType), reader.ReadStringProperty(VARIABLE_TYPE_NAME));
            var mappingExpression = reader.ReadStringProperty(MAPPING_EXPRESSION_NAME);
            // Child mappings are read as VariableMapping objects and copied into a List before the
            // mapping is built.
            var children = (await reader.ReadManyKnown<VariableMapping>(CHILDREN_NAME, context)).ToList();

            return new VariableMapping
            {
                VariableName = variableName,
                VariableType = variableType,
                MappingExpression = mappingExpression,
                Childs = children
            };
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (VariableMapping)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(VARIABLE_NAME_NAME, t.VariableName);
            writer.WriteStringProperty(VARIABLE_TYPE_NAME, t.VariableType.ToString());
            writer.WriteStringProperty(MAPPING_EXPRESSION_NAME, t.MappingExpression);
            // Children are written last, matching the read order in FromJson.
            await writer.WriteManyKnownAsync(CHILDREN_NAME, t.Childs, context);
        }
    }
}
