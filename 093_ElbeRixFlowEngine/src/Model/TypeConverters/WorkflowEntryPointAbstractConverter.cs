/*
 * Reads and writes the entry-point part of a step: a version tag, then the nested
 * single-connection part handled by SingleConnectionStepAbstractConverter. FromJson wraps that
 * nested result in a WorkflowEntryPointContainer, while ToJson passes the whole step down, so both
 * sides have to keep the tag first and the parent second.
 */
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    public class WorkflowEntryPointAbstractConverter
    {
        private const int VERSION = 1;

        public async ValueTask<WorkflowEntryPointContainer> FromJson(IJsonReader reader,
                                                                     PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            return new WorkflowEntryPointContainer(
                await reader.ReadParentAsync<SingleConnectionStepContainer>(
                    () => new SingleConnectionStepAbstractConverter().FromJson(reader, context)));
        }

        public async ValueTask ToJson(WorkflowEntryPoint step, IJsonWriter writer, PackingContext context)
        {
            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(step, writer, context));
        }
    }
}
