/*
 * Converts a machine step instance to JSON and back. After the version tag and parent fields it
 * stores the instance's client message as a string under key "m". Reading restores the message and
 * looks up the MachineStep by identity in the Workflow that the packing context holds.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
	public class MachineStepInstanceTypeConverter : IJsonTypeConverter
	{
		const int VERSION = 1;
		const string CLIENT_MESSAGE_PROPERTY_NAME = "m";

		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			reader.AssertVersionTag(VERSION);
			var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
			// The message is read right after the parent, in the same order that ToJson writes it.
			string clientMessage = reader.ReadStringProperty(CLIENT_MESSAGE_PROPERTY_NAME);

			var step = (MachineStep)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);
			return new ValueTask<ITypeConvertable>(new MachineStepInstance(container, clientMessage, context, step));
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var machineStepInstance = (MachineStepInstance)canBeParsed;
			writer.WriteVersionTag(VERSION);
			writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(machineStepInstance, writer, context));
			// The client message is written after the parent fields, matching the read order in
			// FromJson.
			writer.WriteStringProperty(CLIENT_MESSAGE_PROPERTY_NAME, machineStepInstance.ClientMessage);
			return default;
		}
	}
}
