/*
 * Hands JSON reading to ParallelExecutionStack.Create and writing to the stack's own WriteToJson.
 * The public constants name a version number and a short property key.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class ParallelExecutionStackTypeConverter : IJsonTypeConverter
    {
        public const int VERSION = 1;
        public const string STACK_NAME = "s";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            return await ParallelExecutionStack.Create(reader, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            await ((ParallelExecutionStack)canBeParsed).WriteToJson(writer, context);
        }
    }
}
