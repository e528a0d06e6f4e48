/*
 * Holds only the flow canvas Guid passed to its constructor, as a read-only property.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
	public class PubSubTestBenchNextInvoked
	{
		public PubSubTestBenchNextInvoked(Guid flowCanvasKey)
		{
			FlowCanvasKey = flowCanvasKey;
		}

		public Guid FlowCanvasKey { get; }
	}
}
