/*
 * Creates telemetry spans around execution events. Stop, pause, forward and sub-execution spans
 * accept an optional parent ActivityContext, which the span store can supply through
 * GetExecutionStarterContext for an ExecutionId. RemoveExecutionSpan removes that stored entry.
 * Every span returned derives from IExecutionSpan and is therefore IDisposable.
 */
using System.Diagnostics;
using Client.Glossary;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State;

namespace ElbeRix.Flow.Engine.Logging;

public interface IExecutionTelemetry
{
	ValueTask<ActivityContext?> GetExecutionStarterContext(ExecutionId executionId);
	ValueTask RemoveExecutionSpan(ExecutionId executionId);
	/// <summary>
	/// A null parentContext is allowed by the signature. The returned span can later store the
	/// sub-execution's ExecutionId.
	/// </summary>
	IStartSubworkflowSpan CreateStartSubExecutionSpan(IExecutionContext executionContext, ActivityContext? parentContext);
	IExecutionSpan CreateStopExecution(IExecutionContext context, ActivityContext? parentContext);
	IExecutionSpan CreatePauseExecution(IExecutionContext context, ActivityContext? parentContext);
	IForwardExecutionSpan CreateForwardExecutionSpan(IExecutionContext executionContext, RestingState fromState, ActivityContext? parentContext);
	/// <summary>
	/// The three step-level factories take a WorkflowStep and no parent context, unlike the
	/// execution-level factories above.
	/// </summary>
	IAdvanceExecutionStepSpan CreateAdvanceExecutionStep(IExecutionContext context, WorkflowStep fromStep);
	IExecutionSpan CreateStepPreparation(IExecutionContext executionContext, WorkflowStep step);
	IExecutionSpan CreateStepOutput(IExecutionContext executionContext, WorkflowStep step);

	ILogger Logger { get; }
}
