using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Flow.Engine.Runtime.State.TypeConverters
{
    public class EndOfWorkflowRestingStateTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        /// <summary>
        /// The version tag must match before the shared resting state data is read.
        /// </summary>
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var workflow = context.Peek<Workflow>();
            reader.AssertVersionTag(VERSION);
            var container = await reader.ReadParentAsync(() => new RestingStateConverter().FromJson(reader, context, workflow));
            // Only the shared fields are stored: the record trinket and linked transition are taken
            // from the end step instance the trail ends on, and the previous state is taken only
            // if already loaded.
            var endStepInstanceOrNull = container.Trail.LastOrDefault() as EndStepInstance;
            return new EndOfWorkflowRestingState(container.ExecutionIdentifier, container.Trinkets, container.Trail,
                container.PreviousOrNull?.Thing, endStepInstanceOrNull?.Result, endStepInstanceOrNull?.GetNextWorkflowTransitionOrNull());
        }

        /// <summary>
        /// Writes the version tag first, matching the order that FromJson expects.
        /// </summary>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var restingState = (EndOfWorkflowRestingState)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteParentAsync(() => new RestingStateConverter().ToJson(restingState, writer, context));
        }
    }
}
