/*
 * A machine step is shown only when its client message is non-empty.
 */
using System;

namespace ElbeRix.Flow.Common.Step
{
	public class MachineStepModel : StepModelBase
	{
		public string ClientMessage
		{
			get;
			set;
		}

		public override bool ShouldShow
		{
			get
			{
				return !String.IsNullOrEmpty(ClientMessage);
			}
		}
	}
}
