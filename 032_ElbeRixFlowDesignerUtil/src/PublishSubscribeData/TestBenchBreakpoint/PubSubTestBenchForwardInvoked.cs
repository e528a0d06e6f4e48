/*
 * Carries the flow canvas Guid given to the constructor, exposed read-only, with no other data.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
	public class PubSubTestBenchForwardInvoked
	{
		public PubSubTestBenchForwardInvoked(Guid flowCanvasKey)
		{
			FlowCanvasKey = flowCanvasKey;
		}

		public Guid FlowCanvasKey { get; }
	}
}
