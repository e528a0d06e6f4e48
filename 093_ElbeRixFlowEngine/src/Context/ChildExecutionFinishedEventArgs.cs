/*
 * Carries the outcome of a finished child execution to ChildExecutionFinished handlers: the
 * child's identity, its result record (which may be null) and a reversibility flag, all fixed at
 * construction.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Context
{
	public class ChildExecutionFinishedEventArgs : EventArgs
	{
		public ChildExecutionFinishedEventArgs(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
		{
			ExecutionIdentity = executionIdentity;
			ResultOrNull = resultOrNull;
			Reversible = reversible;
		}

		public Guid ExecutionIdentity { get; private set; }
		public RecordTrinket ResultOrNull { get; private set; }
		public bool Reversible { get; private set; }

	}
}
