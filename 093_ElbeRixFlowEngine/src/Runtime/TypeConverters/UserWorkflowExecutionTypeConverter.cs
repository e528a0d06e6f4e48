
/*
 * Hands JSON reading to UserWorkflowExecution.Create and writing to the execution's WriteToJson.
 * The public constants give the version number and the short keys for identity, workflow version,
 * state identifier and parallel execution stack.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class UserWorkflowExecutionTypeConverter : IJsonTypeConverter
    {
        public const int VERSION = 1;
        public const string IDENTITY_NAME = "i";
        public const string WORKFLOW_VERSION_NAME = "w";
        public const string STATE_IDENTIFIER_NAME = "s";
        public const string PARALLEL_EXECUTION_STACK_NAME = "p";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Returns the factory's ValueTask directly instead of awaiting it, unlike ToJson.
            return UserWorkflowExecution.Create(reader, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            await ((UserWorkflowExecution)canBeParsed).WriteToJson(writer, context);
        }
    }
}
