/*
 * Converts a handover step instance to JSON and back. After the version tag and parent fields it
 * stores the instance's roles as a string array under key "r". Reading rebuilds the container,
 * reads the roles, and looks up the HandoverStep by identity in the Workflow held by the packing
 * context.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step.TypeConverters
{
	public class HandoverStepInstanceTypeConverter : IJsonTypeConverter
	{
		const int VERSION = 1;
		const string ROLES_PROPERTY_NAME = "r";

		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			reader.AssertVersionTag(VERSION);
			var container = reader.ReadParent(() => new WorkflowStepInstanceAbstractTypeConverter().FromJson(reader, context));
			// The roles come back as a plain array; the constructor receives the array exactly as
			// it was read.
			string[] roles = reader.ReadStringArrayProperty(ROLES_PROPERTY_NAME);
			var step = (HandoverStep)context.Peek<Workflow>().FindWorkflowStep(container.StepIdentity);
			return new ValueTask<ITypeConvertable>(new HandoverStepInstance(container, roles, context, step));
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var handoverStepInstance = (HandoverStepInstance)canBeParsed;
			writer.WriteVersionTag(VERSION);
			writer.WriteParent(() => new WorkflowStepInstanceAbstractTypeConverter().ToJson(handoverStepInstance, writer, context));
			// ToArray turns whatever sequence Roles is into the string array that
			// WriteStringArrayProperty takes.
			writer.WriteStringArrayProperty(ROLES_PROPERTY_NAME, handoverStepInstance.Roles.ToArray());
			return default;
		}
	}
}
