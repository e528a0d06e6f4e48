/*
 * Converts an entry-point instance to JSON and back. It stores a version tag, the parent
 * step-instance fields and the user string under key "u". On reading, it resolves the
 * WorkflowEntryPoint by identity from the Workflow in the packing context. Unlike most converters
 * here, it passes the step before the context to the constructor.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
	public class EntryPointInstanceTypeConverter : IJsonTypeConverter
	{
		const int VERSION = 1;
		const string USER_PROPERTY_NAME = "u";

		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			reader.AssertVersionTag(VERSION);
			var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
			// The user is read after the parent, matching the write order in ToJson.
			string user = reader.ReadStringProperty(USER_PROPERTY_NAME);
			var step = (WorkflowEntryPoint)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);
			return new ValueTask<ITypeConvertable>(new EntryPointInstance(container, user, step, context));
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var entryPointInstance = (EntryPointInstance)canBeParsed;
			writer.WriteVersionTag(VERSION);
			writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(entryPointInstance, writer, context));
			writer.WriteStringProperty(USER_PROPERTY_NAME, entryPointInstance.User);
			return default;
		}
	}
}
