/*
 * Carries a read-only flow canvas Guid plus an IsUserStep flag that, unlike the key, stays
 * settable after construction.
 */
using System;

namespace ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint
{
	public class PubSubTestBenchStepEntered
	{
		public PubSubTestBenchStepEntered(Guid flowCanvasKey, bool isUserStep)
		{
			FlowCanvasKey = flowCanvasKey;
			IsUserStep = isUserStep;
		}

		public Guid FlowCanvasKey { get; }

		public bool IsUserStep { get; set; }
	}
}
