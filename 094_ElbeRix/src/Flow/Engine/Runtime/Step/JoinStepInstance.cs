/*
 * Marks a join step instance and exposes a CanContinue flag that engine code inside this assembly
 * can set. Otherwise it follows its single connection with no outputs. CanContinue is not written
 * by Pack, so an unpacked instance starts with false.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class JoinStepInstance : SingleConnectionStepInstance, ICanBePacked
	{
		public JoinStepInstance(JoinStep step) 
			: base(step) 
		{
		}
		public bool CanContinue { get; internal set; }
		PackingContainer ICanBePacked.Pack(PackingContext packingContext)
		{
			return new PackedJoinStepInstance()
				.WithParent(Pack(packingContext));
		}
		public JoinStepInstance(PackedJoinStepInstance packed, PackingContext packingContext)
			: base(packed.Parent, packingContext)
		{
		}
	}
}
