/*
 * Declares a task counter: tasks are registered, counted over a date range whose start is
 * inclusive and end exclusive, optionally per bucket, and cleared before an exclusive limit date.
 */
using System;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface ITaskCounterSource
{
	void EnsureTaskRegistered( ServerTaskRecord task );

	int CountTasks( DateTime inclusiveStartDate, DateTime exclusiveEndDate );

	int CountTasks( DateTime inclusiveStartDate, DateTime exclusiveEndDate, int bucket );

	void Clear( DateTime exclusiveLimitDate );
}
