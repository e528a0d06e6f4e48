/*
 * Converts a user entry point to and from JSON. After the version tag come the role names, the
 * flag that allows starting without parameters and the start parameters as a schema string. The
 * base entry point data follows as a nested parent block read and written by
 * WorkflowEntryPointAbstractConverter. The start parameters round-trip through text:
 * VariableSchema.Create turns the variable collection into the schema string, and
 * VariableSchema.Parse turns it back into the schema from which a new WorkflowVariableCollection
 * is built.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			r: ["rolename1", "rolename2"],
    // 			a: boolvalue,
    // 			s: "start parameters schema",
    // 			t1:
    // 			{
    // 				before-value for v1 irrelevant
    // 			}
    // 		}
    public class UserEntryPointTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string ROLES_NAME = "r";
        private const string ALLOW_PARAMETERLESS_START_NAME = "a";
        private const string START_PARAMETER_SCHEMA_NAME = "s";


        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Materialized into a list for the container, so an empty array gives an empty role
            // list.
            var roles = reader.ReadStringArrayProperty(ROLES_NAME).ToList();
            var allowParameterlessStart = reader.ReadBoolProperty(ALLOW_PARAMETERLESS_START_NAME);
            var startParameters = new WorkflowVariableCollection(VariableSchema.Parse(reader.ReadStringProperty(START_PARAMETER_SCHEMA_NAME)));
            var baseStep = await reader.ReadParentAsync(()
                => new WorkflowEntryPointAbstractConverter().FromJson(reader, context));

            var container = new UserEntryPointContainer(roles, allowParameterlessStart, startParameters, baseStep);
            return new UserEntryPoint(container, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var entryPoint = (UserEntryPoint)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringArrayProperty(ROLES_NAME, entryPoint.Roles.ToArray());
            writer.WriteBoolProperty(ALLOW_PARAMETERLESS_START_NAME, entryPoint.AllowParameterlessStart);
            // The schema string is the only form the start parameters take in the JSON, so
            // FromJson cannot restore anything Create leaves out of it.
            writer.WriteStringProperty(START_PARAMETER_SCHEMA_NAME, VariableSchema.Create(entryPoint.StartParameters));

            await writer.WriteParentAsync(() =>
                new WorkflowEntryPointAbstractConverter().ToJson(entryPoint, writer, context));
        }
    }
}
