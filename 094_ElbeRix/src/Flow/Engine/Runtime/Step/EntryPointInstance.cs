/*
 * Starts a workflow run from an entry point and remembers the user who started it. It produces no
 * outputs, so the run moves straight to the entry point's connection target. KeepWhenDelivering is
 * true, so this instance is kept when steps are delivered. User is included in the packed form.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class EntryPointInstance : SingleConnectionStepInstance, ICanBePacked
	{
		public EntryPointInstance(WorkflowEntryPoint entryPoint, string user)
			: base(entryPoint)
		{
			User = user;
		}
		public string User
		{
			get;
			private set;
		}
		public WorkflowEntryPoint WorkflowEntryPoint
		{
			get
			{
				return (WorkflowEntryPoint) Step;
			}
		}
		public override bool KeepWhenDelivering
		{
			get
			{
				return true;
			}
		}
		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			return new PackedEntryPointInstance {
				User = User,
			}.WithParent(Pack(packingContext));
		}
		public EntryPointInstance(PackedEntryPointInstance packed, PackingContext context)
			: base(packed.Parent, context)
		{
			// Restores User from the packed form, since the base constructor only restores step
			// identity and timestamp.
			User = (string) packed.User;
		}
	}
}
