/*
 * Keeps spans by ExecutionId. Store takes a FlowTelemetrySpan, but Get returns only a nullable
 * ActivityContext.
 */
using System.Diagnostics;
using Client.Glossary;
using Telemetry;

namespace ElbeRix.Flow.Engine.Logging;

public interface IExecutionSpanStore
{
	ValueTask Store(ExecutionId executionId, FlowTelemetrySpan span);
	ValueTask<ActivityContext?> Get(ExecutionId executionId);
	ValueTask Remove(ExecutionId executionId);
}
