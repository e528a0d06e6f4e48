/*
 * Converts an assertion step instance to JSON and back. The stored form is only a version tag plus
 * the shared step-instance fields, which the base step-instance converter writes as the parent.
 * The matching assertion step is not stored; reading finds it again by identity in the workflow
 * held by the packing context.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
	public class AssertionStepInstanceTypeConverter : IJsonTypeConverter
	{
		const int VERSION = 1;

		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			// The version tag is checked before the parent is read. The Workflow found by Peek
			// must already be in the context, because the step is resolved from it.
			reader.AssertVersionTag(VERSION);
			var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
			var step = (AssertionStep)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);
			return new ValueTask<ITypeConvertable>(new AssertionStepInstance(container, context, step));
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var assertionStep = (AssertionStepInstance)canBeParsed;
			writer.WriteVersionTag(VERSION);
			writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(assertionStep, writer, context));
			return default;
		}
	}
}
