/*
 * Reads and writes a DeliverableWorkflowExecution by delegating both directions to that type:
 * FromJson awaits its Create factory, and ToJson casts the object and awaits its WriteToJson. The
 * public constants give a version number and short JSON property keys. Changing a key's value
 * changes the stored format, so JSON written under the old key no longer matches it.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class DeliverableWorkflowExecutionTypeConverter : IJsonTypeConverter
    {
        public const int VERSION = 1;
        public const string PEGGED_USER_NAME = "p";
        public const string EXECUTION_IDENTITY_NAME = "ei";
        public const string PROCESS_IDENTITY_NAME = "pi";
        public const string WORKFLOW_VERSION_NAME = "wv";
        public const string WORKFLOW_IDENTITY_NAME = "wi";
        public const string HANDOVER_IDENTITY_NAME = "hi";
        public const string PARALLEL_EXECUTION_STACK_NAME = "pe";
        public const string PREVIOUS_HANDOVER_IDENTITY_NAME = "phi";
        public const string TRAIL_NAME = "t";
        public const string TRINKETS_NAME = "r";
        public const string PUBLIC_PROPERTIES_NAME = "pp";
        public const string TITLE_NAME = "i";
        public const string ROLES_NAME = "o";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return await DeliverableWorkflowExecution.Create(reader, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if another ITypeConvertable is passed.
            await ((DeliverableWorkflowExecution)canBeParsed).WriteToJson(writer, context);
        }
    }
}
