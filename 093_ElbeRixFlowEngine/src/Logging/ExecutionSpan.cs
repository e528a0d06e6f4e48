/*
 * Wraps one flow telemetry span behind three narrower span interfaces, so each engine phase sees
 * only the recording calls it needs. Failures, resting-state moves and step-walk results all
 * become attributes or error status on the same underlying span. Starting a subworkflow also hands
 * this span to the shared span store under the child's execution id, which ExecutionTelemetry can
 * later query. Disposing the wrapper disposes the wrapped span.
 */
using Client.Glossary;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Framework.Util;
using Telemetry;

namespace ElbeRix.Flow.Engine.Logging;

internal sealed class ExecutionSpan(
    FlowTelemetrySpan span,
    IExecutionSpanStore store
): IForwardExecutionSpan, IAdvanceExecutionStepSpan, IStartSubworkflowSpan
{
    public void Fail(Exception ex)
    {
        span.Fail(ex);
    }

    public void Fail(WorkflowFailure failure)
    {
        // The failure's kind is mapped to an error type, and its display text becomes the status
        // description.
        var errorType = EngineTelemetryMapper.MapWorkflowFailure(failure);
        span.SetErrorStatus(
            description: failure.DisplayText,
            errorType: errorType);
    }

    public void Dispose()
    {
        span.Dispose();
    }

    void IForwardExecutionSpan.SetStateMovedTo(RestingState state)
    {
        span.SetAttribute("flow.resting_state.to.type",
            EngineTelemetryMapper.MapRestingStateType(state));
    }

    void IAdvanceExecutionStepSpan.RecordStepWalkOutput(
        IStepWalkOutput output,
        Model.WorkflowStep? advancedToStep)
    {
        // Output types not matched here, and successful outputs with no advanced-to step, leave
        // the span unchanged.
        switch (output)
        {
            case FailedStepWalkOutput failed:
                Fail(failed.Failure);
                break;

            case ArrivedStepWalkOutput arrived:
                RecordArrivedOutput(arrived);
                break;

            case SuccessfulStepWalkOutput when advancedToStep is not null:
                SetStepTo(advancedToStep);
                break;
        }
    }

    async ValueTask IStartSubworkflowSpan.StoreExecution(ExecutionId subworkflowExecutionId)
    {
        span.SetAttribute("flow.subtask_execution.id", subworkflowExecutionId.ToString());
        // The entry is keyed by the child execution's id, not by this execution's id.
        await store.Store(
            executionId: subworkflowExecutionId,
            span: span);
    }

    private void RecordArrivedOutput(ArrivedStepWalkOutput arrived)
    {
        if (arrived.ArrivalState is DiagnosticRestingState diagnosticState)
        {
            if (diagnosticState.NextStepId.TryGetValue(out var stepId))
                span.SetAttribute("flow.step.to.id", stepId.ToString());

            if (diagnosticState.NextStepName.TryGetValue(out var stepName))
                span.SetAttribute("flow.step.to.name", stepName);

            if (diagnosticState.NextStepType.TryGetValue(out var stepType))
                span.SetAttribute("flow.step.to.type", stepType.ToString());

            // Returning here skips the trail fallback, so a diagnostic arrival records only the
            // optional step values it actually holds.
            return;
        }

        // An empty trail records nothing, and so does a trail whose last instance or last step is
        // null.
        if (arrived.ArrivalState.Trail.Count > 0)
        {
            var lastStep = arrived.ArrivalState.LastStepInstance?.Step;
            if (lastStep is not null)
                SetStepTo(lastStep);
        }
    }

    private void SetStepTo(Model.WorkflowStep toStep)
    {
        span.SetAttribute("flow.step.to.type", EngineTelemetryMapper.MapWorkflowStep(toStep));
        span.SetAttribute("flow.step.to.id", toStep.Identity.ToString());
        span.SetAttribute("flow.step.to.name", toStep.DesignerLabel ?? string.Empty);
    }
}
