/*
 * Carries one flow canvas Guid, set at construction and exposed read-only, with nothing else.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
	public class PubSubTestBenchSessionStarted
	{
		public PubSubTestBenchSessionStarted(Guid flowCanvasKey)
		{
			FlowCanvasKey = flowCanvasKey;
		}

		public Guid FlowCanvasKey { get; }
	}
}
