/*
 * Converts an AssignmentStep to and from JSON as a version tag, a list of Assignment objects and a
 * parent section holding the shared single-connection step data. The read builds an
 * AssignmentStepContainer from the assignments and the parent before creating the step with the
 * context, and the write emits the same sections in the same order.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Engine.Model.TypeConverters
{    
    public class AssignmentStepTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        private const string ASSIGNMENTS_NAME = "a";
       
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            // Each entry is an Assignment, the type whose JSON form AssignmentTypeConverter reads
            // and writes.
            var assignments = await reader.ReadManyKnown<Assignment>(ASSIGNMENTS_NAME, context);
            var parent = await reader.ReadParentAsync(() => new SingleConnectionStepAbstractConverter().FromJson(reader, context));
            var container = new AssignmentStepContainer(assignments, parent);

            return new AssignmentStep(container, context);
        }
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var assStep = (AssignmentStep)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(ASSIGNMENTS_NAME, assStep.Assignments, context);
            await writer.WriteParentAsync(() => new SingleConnectionStepAbstractConverter().ToJson(assStep, writer, context));
        }
    }    
}
