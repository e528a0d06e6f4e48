/*
 * Identifies a sub-task only by a Guid.
 */
using System;

namespace ElbeRix.Flow.Client.Runtime
{
	public interface ISubTask
	{
	    Guid Identity { get; }
	}
}
