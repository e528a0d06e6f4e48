/*
 * Narrows a scripting environment to the variables that a workflow step and its related steps can
 * use. The related steps are the current step, every step reachable through ConnectedSteps, the
 * transitive data-source steps of each of these, and each pinned step in the trail. Their used
 * variable names, plus all global variable names minus the excluded ones, form the filter given to
 * IntersectingEnvironment.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Scripting2.Runtime;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;

namespace ElbeRix.Flow.Engine.Model;

public static class UsedValuesFinder
{
    public static global::Engine.Scripting2.IEnvironment<Value> Get(global::Engine.Scripting2.IEnvironment<Value> current, WorkflowStepInstance instance, IEnumerable<WorkflowStepInstance> trail, IEnumerable<string>? excludedValueNames = null)
    {
        return new IntersectingEnvironment<Value>(current, GetReferencedVariableNames(
            GetCurrentAndAllConnectedSteps(instance.Step, instance.Step.ConnectedSteps, trail),
            excludedValueNames ?? []));
    }

    public static HashSet<WorkflowStep> GetCurrentAndAllConnectedSteps(WorkflowStep currentStep, IEnumerable<WorkflowStep> steps, IEnumerable<WorkflowStepInstance> trail)
    {
        HashSet<WorkflowStep> connectedSteps = [currentStep];

        AddForwardingStepsToSet(steps, connectedSteps);

        AddDataNodesToSet(currentStep, connectedSteps);

        // Pinned steps are added by themselves; their connections and data sources are not
        // followed.
        foreach (var pinnedStep in trail.OfType<PinnedStepInstance>())
        {
            connectedSteps.Add(pinnedStep.Step);
        }

        return connectedSteps;
    }

    private static void AddForwardingStepsToSet(IEnumerable<WorkflowStep> steps, HashSet<WorkflowStep> connectedSteps)
    {
        Stack<WorkflowStep> stepsToAdd = new(steps);
        // A separate visited set is needed. If connectedSteps served this role, a step already
        // added as a data source and later reached forward would be skipped, and its own connected
        // steps would never be walked.
        HashSet<WorkflowStep> visited = new(connectedSteps);

        while (stepsToAdd.TryPop(out var connectedStep))
        {
            if (visited.Add(connectedStep))
            {
                connectedSteps.Add(connectedStep);
                AddDataNodesToSet(connectedStep, connectedSteps);

                foreach (var next in connectedStep.ConnectedSteps)
                {
                    stepsToAdd.Push(next);
                }
            }
        }
    }

    private static void AddDataNodesToSet(WorkflowStep step, HashSet<WorkflowStep> connectedSteps)
    {
        Stack<WorkflowStep> stepsToAdd = new();

        foreach (var dataNode in step.DataSources)
        {
            stepsToAdd.Push(dataNode.Step);
        }

        while (stepsToAdd.TryPop(out var connectedStep))
        {
            // Add returns false for a step already collected, which ends the walk there and keeps
            // cyclic data sources from looping.
            if (connectedSteps.Add(connectedStep))
            {
                foreach (var dataNode in connectedStep.DataSources)
                {
                    stepsToAdd.Push(dataNode.Step);
                }
            }
        }
    }

    public static HashSet<string> GetReferencedVariableNames(HashSet<WorkflowStep> steps, IEnumerable<string> excludedVariableNames)
    {
        HashSet<string> variableNames = GlobalVariableNames.NameOfAllGlobalVariables.ToHashSet();

        foreach (var name in steps.SelectMany(step => step.GetNamesOfUsedVariables()))
        {
            variableNames.Add(name);
        }

        // Exclusions run last, so an excluded name is removed even when it is a global variable.
        foreach(var excludedVariableName in excludedVariableNames)
        {
            variableNames.Remove(excludedVariableName);
        }

        return variableNames;
    }
}
