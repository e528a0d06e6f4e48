/*
 * Holds the flow canvas Guid passed in at construction as a read-only property, with no other
 * state.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
	public class PubSubTestBenchSwitchDebugToAnotherCanvas
	{
		public Guid FlowCanvasKey { get; }
		public PubSubTestBenchSwitchDebugToAnotherCanvas(Guid flowCanvasKey)
		{
			FlowCanvasKey = flowCanvasKey;
		}
	}
}
