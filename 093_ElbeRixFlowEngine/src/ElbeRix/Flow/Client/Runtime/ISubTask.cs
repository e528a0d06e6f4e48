/*
 * Exposes the Guid identity of a subtask.
 */
using System;

namespace ElbeRix.Flow.Client.Runtime
{
	public interface ISubTask
	{
		Guid Identity { get; }
	}
}
