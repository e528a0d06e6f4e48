/*
 * A user step holds its controls, its pinning state, the pinned steps that are visible and its
 * execution id, and ShouldShow always reports it as shown.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Common.Step.Controls;

namespace ElbeRix.Flow.Common.Step
{
	public class UserStepModel : StepModelBase
	{
		public IEnumerable<Control> Controls
		{
			get;
			set;
		}

		public bool IsLastUserStep
		{
			get;
			set;
		}

		public List<Guid> VisiblePinnedUserSteps
		{
			get;
			set;
		}

		public bool IsPinned
		{
			get;
			set;
		}

		public Guid ExecutionGuid
		{
			get;
			set;
		}

		public override bool ShouldShow
		{
			get
			{
				return true;
			}
		}
	}
}
