/*
 * A step of unknown kind, which ShouldShow reports as never shown.
 */
namespace ElbeRix.Flow.Common.Step
{
	public class UnknownStepModel : StepModelBase
	{
		public override bool ShouldShow
		{
			get
			{
				return false;
			}
		}
	}
}
