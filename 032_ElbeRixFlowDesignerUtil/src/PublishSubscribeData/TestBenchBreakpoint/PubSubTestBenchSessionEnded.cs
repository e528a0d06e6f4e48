/*
 * Has no members beyond an empty constructor, so only its type matters.
 */
namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
	public class PubSubTestBenchSessionEnded
	{
		public PubSubTestBenchSessionEnded()
		{
		}
	}
}
