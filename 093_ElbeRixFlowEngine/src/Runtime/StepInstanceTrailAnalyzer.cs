/*
 * Walks a linear trail once and matches each push step with its pop using a stack of frames. It
 * reports the step instances of closed push/pop blocks that are kept, plus the push entries whose
 * blocks must be cleared instead. Each step first tries to open a frame, then to close the
 * innermost one, and is otherwise added to the innermost open frame. A block is excluded when it
 * holds a pinned step, when it holds a non-reversible step and includeNonReversibles is false, or
 * when a nested block was excluded. Each exclusion marks the enclosing frame, so exclusion spreads
 * outward.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime;

internal static class StepInstanceTrailAnalyzer
{
    /// <summary>
    /// Analyzes nested push and pop steps of a linear trail and returns a HashSet of <see
    /// cref="WorkflowStepInstance"/> s of closed push steps.
    /// </summary>
    internal static TrailAnalysisResult GetStepInstancesOfClosedPushSteps(
        this IEnumerable<WorkflowStepInstance> trail, bool includeNonReversibles)
    {
        var openNestedComponents = new Stack<PushPopFrame>();
        var steps = new HashSet<WorkflowStepInstance>();
        var clearablePushEntries = new HashSet<PushStepInstance>();
        var parentHasExcludedChildren = new HashSet<PushStepInstance>();

        foreach (var step in trail)
        {
            if (TryOpenComponent(step, openNestedComponents))
            {
                continue;
            }

            if (TryCloseComponent(
                    step, openNestedComponents, includeNonReversibles, steps, clearablePushEntries,
                    parentHasExcludedChildren))
            {
                continue;
            }

            AppendToInnermostOpen(step, openNestedComponents);
        }

        return new TrailAnalysisResult(steps, clearablePushEntries);
    }

    private static bool TryOpenComponent(WorkflowStepInstance step, Stack<PushPopFrame> open)
    {
        if (!step.IsPush())
        {
            return false;
        }

        open.Push(new PushPopFrame(step.AsPush()));
        return true;
    }

    private static bool TryCloseComponent(
        WorkflowStepInstance step, Stack<PushPopFrame> open, bool includeNonReversibles,
        HashSet<WorkflowStepInstance> closedSteps, HashSet<PushStepInstance> clearablePushEntries,
        HashSet<PushStepInstance> parentHasExcludedChildren)
    {
        if (!step.IsPop())
        {
            return false;
        }

        // A pop with no open frame is consumed and ignored.
        if (!open.TryPop(out var frame))
        {
            return true;
        }

        // A pinned step excludes the block regardless of includeNonReversibles, but its push is
        // marked clearable only if a non-reversible step is present too.
        if (frame.Steps.OfType<PinnedStepInstance>().Any())
        {
            if (frame.Steps.Any(s => !s.IsReversible))
            {
                clearablePushEntries.Add(frame.Push);
            }

            MarkParentHasExcludedChild(open, parentHasExcludedChildren);
            return true;
        }

        if (!includeNonReversibles && frame.Steps.Any(s => !s.IsReversible))
        {
            clearablePushEntries.Add(frame.Push);
            MarkParentHasExcludedChild(open, parentHasExcludedChildren);
            return true;
        }

        // Set when a nested block was excluded, so this block is excluded as well and passes the
        // mark on to its own parent.
        if (parentHasExcludedChildren.Contains(frame.Push))
        {
            MarkParentHasExcludedChild(open, parentHasExcludedChildren);
            clearablePushEntries.Add(frame.Push);
            return true;
        }

        // Adding the pop means the result holds the push, its direct steps and the pop. An inner
        // block kept earlier stays in the result even if an outer block is excluded later.
        frame.Steps.Add(step);
        foreach (var completed in frame.Steps)
        {
            closedSteps.Add(completed);
        }

        return true;
    }

    private static void MarkParentHasExcludedChild(
        Stack<PushPopFrame> open, HashSet<PushStepInstance> parentHasExcludedChildren)
    {
        if (open.TryPeek(out var parent))
        {
            parentHasExcludedChildren.Add(parent.Push);
        }
    }

    private static void AppendToInnermostOpen(WorkflowStepInstance step, Stack<PushPopFrame> open)
    {
        // Steps outside any open push are dropped and never reach the result.
        if (!open.TryPop(out var innermost))
        {
            return;
        }

        innermost.Steps.Add(step);
        open.Push(innermost);
    }

    private struct PushPopFrame
    {
        public PushPopFrame(PushStepInstance component)
        {
            Push = component;
            // Each frame starts with its own push step, so a kept block always includes it.
            Steps = new List<WorkflowStepInstance>(3) { Push };
        }

        public PushStepInstance Push { get; }

        public List<WorkflowStepInstance> Steps { get; }
    }
}

/// <summary>
/// Carries the step instances of kept blocks and the push entries of excluded blocks marked for
/// clearing.
/// </summary>
internal struct TrailAnalysisResult
{
    public HashSet<WorkflowStepInstance> StepInstances { get; }

    public HashSet<PushStepInstance> ClearablePushEntries { get; }

    public TrailAnalysisResult(HashSet<WorkflowStepInstance> stepInstances, HashSet<PushStepInstance> clearablePushEntries)
    {
        StepInstances = stepInstances;
        ClearablePushEntries = clearablePushEntries;
    }
}
