/*
 * Builds the engine's execution telemetry. Each factory method starts one internal span named by
 * one of the public constants, wraps it in an ExecutionSpan that shares the injected span store,
 * and stamps it with execution-context attributes plus phase-specific ones such as the source
 * resting state or the step identity. Forward, pause, stop and subworkflow spans can take a
 * caller-supplied parent context, while step-level spans are started without one. The store is
 * also exposed directly, for reading and removing the entry saved per execution id.
 */
using Client.Glossary;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.State;
using System.Diagnostics;
using Telemetry;

namespace ElbeRix.Flow.Engine.Logging;

public sealed class ExecutionTelemetry : IExecutionTelemetry
{
    /// <summary>
    /// Each constant names the span that one factory method starts.
    /// </summary>
    public const string ForwardExecution = "forward execution";

    public const string AdvanceExecutionStep = "advance execution_step";

    public const string PrepareStepInstance = "prepare step_instance";

    public const string ResolveStepOutput = "resolve step_output";

    public const string ExitApplication = "exit application";

    public const string PauseApplication = "pause application";

    public const string CreateSubExecution = "create sub_execution";

    private const string LoggerCategory = "flow.engine.execution";

    private readonly IFlowTelemetry _flowTelemetry;
    private readonly IExecutionSpanStore _store;

    public ExecutionTelemetry(
        IFlowTelemetry flowTelemetry,
        IExecutionSpanStore store)
    {
        _flowTelemetry = flowTelemetry;
        _store = store;
        // The logger is created once here, so every user of this instance shares it.
        Logger = flowTelemetry.CreateLogger(LoggerCategory);
    }

    public ILogger Logger { get; }

    /// <summary>
    /// Returns whatever the store holds for this id, which ExecutionSpan writes when a subworkflow
    /// starts; the nullable return allows for a missing entry.
    /// </summary>
    public ValueTask<ActivityContext?> GetExecutionStarterContext(ExecutionId executionId)
    {
        return _store.Get(executionId);
    }

    public ValueTask RemoveExecutionSpan(ExecutionId executionId)
    {
        return _store.Remove(executionId);
    }

    public IStartSubworkflowSpan CreateStartSubExecutionSpan(
        IExecutionContext executionContext,
        ActivityContext? parentContext)
    {
        var span = CreateSpan(
            name: CreateSubExecution,
            parent: parentContext);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);

        // The returned span has no step attributes yet; the child's id is added only when
        // StoreExecution is called on it.
        ApplyContext(span, executionContext);

        return executionSpan;
    }

    public IExecutionSpan CreateStopExecution(
        IExecutionContext context,
        ActivityContext? parentContext)
    {
        var span = CreateSpan(
            name: ExitApplication,
            parent: parentContext);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);

        ApplyContext(span, context);

        return executionSpan;
    }

    public IExecutionSpan CreatePauseExecution(
        IExecutionContext context,
        ActivityContext? parentContext)
    {
        var span = CreateSpan(
            name: PauseApplication,
            parent: parentContext);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);

        ApplyContext(span, context);

        return executionSpan;
    }

    public IForwardExecutionSpan CreateForwardExecutionSpan(
        IExecutionContext executionContext,
        RestingState fromState,
        ActivityContext? parentContext)
    {
        var span = CreateSpan(
            name: ForwardExecution,
            parent: parentContext);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);

        ApplyContext(span, executionContext);

        // Only the origin state is known at creation; the destination is added later through
        // SetStateMovedTo.
        span.SetAttribute("flow.resting_state.from.type",
            EngineTelemetryMapper.MapRestingStateType(fromState));

        return executionSpan;
    }

    public IAdvanceExecutionStepSpan CreateAdvanceExecutionStep(
        IExecutionContext context,
        WorkflowStep fromStep)
    {
        // No parent is passed here, so CreateSpan uses the StartSpan overload without an explicit
        // parent context.
        var span = CreateSpan(
            name: AdvanceExecutionStep);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);
        ApplyContext(span, context);

        // The matching flow.step.to.* attributes are filled in later by RecordStepWalkOutput on
        // the returned span.
        span.SetAttribute("flow.step.from.type",
            EngineTelemetryMapper.MapWorkflowStep(fromStep));
        // A null designer label is written as an empty string, so the name attribute is always
        // present; every step name set in this class follows the same rule.
        span.SetAttribute("flow.step.from.name", fromStep.DesignerLabel ?? string.Empty);
        span.SetAttribute("flow.step.from.id", fromStep.Identity.ToString());

        return executionSpan;
    }

    public IExecutionSpan CreateStepPreparation(
        IExecutionContext executionContext,
        WorkflowStep step)
    {
        var span = CreateSpan(
            name: PrepareStepInstance);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);

        ApplyContext(span, executionContext);

        span.SetAttribute("flow.step.id", step.Identity.ToString());
        span.SetAttribute("flow.step.type", EngineTelemetryMapper.MapWorkflowStep(step));
        span.SetAttribute("flow.step.name", step.DesignerLabel ?? string.Empty);

        return executionSpan;
    }

    public IExecutionSpan CreateStepOutput(
        IExecutionContext executionContext,
        WorkflowStep step)
    {
        var span = CreateSpan(
            name: ResolveStepOutput);

        var executionSpan = new ExecutionSpan(
            span: span,
            store: _store);

        ApplyContext(span, executionContext);

        span.SetAttribute("flow.step.id", step.Identity.ToString());
        span.SetAttribute("flow.step.type", EngineTelemetryMapper.MapWorkflowStep(step));
        span.SetAttribute("flow.step.name", step.DesignerLabel ?? string.Empty);

        return executionSpan;
    }

    /// <summary>
    /// Sets the attributes shared by every span this class creates; ids and versions are written as
    /// strings, and the language code is written as is.
    /// </summary>
    private static void ApplyContext(FlowTelemetrySpan span, IExecutionContext context)
    {
        span.SetAttribute("flow.execution.id", context.ExecutionIdentity.ToString());
        span.SetAttribute("flow.library.id", context.AppId.ToString());
        span.SetAttribute("flow.library.version", context.AppVersion.ToString());
        span.SetAttribute("flow.library.package.id", context.PackageId.ToString());
        span.SetAttribute("flow.user.language", context.LanguageCode);

        // Only executions that have a parent context get a parent execution id, which ties a
        // child's span to the execution that started it.
        if (context.ParentContextOrNull is { } parent)
            span.SetAttribute("flow.parent_execution.id", parent.ExecutionIdentity.ToString());
    }

    /// <summary>
    /// Chooses the StartSpan overload by whether a parent was given; null means no parentContext
    /// argument is passed at all, not a default context.
    /// </summary>
    private FlowTelemetrySpan CreateSpan(string name, ActivityContext? parent = null)
    {
        return parent is not null
            ? _flowTelemetry.StartSpan(
                name: name,
                parentContext: parent.Value,
                kind: ActivityKind.Internal)
            : _flowTelemetry.StartSpan(
                name: name,
                kind: ActivityKind.Internal);
    }
}
