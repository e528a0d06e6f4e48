/*
 * Shared step data: identity, instance, reversibility, end marker and name, while each subclass
 * decides whether the step is shown.
 */
using System;

namespace ElbeRix.Flow.Common.Step
{
	public abstract class StepModelBase
	{
		public Guid Guid
		{
			get;
			set;
		}

		public Guid InstanceGuid
		{
			get;
			set;
		}
		
		public bool IsReversible
		{
			get;
			set;
		}

		public bool IsEOF
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public abstract bool ShouldShow
		{
			get;
		}
	}
}
