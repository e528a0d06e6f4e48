/*
 * Narrows a trinket space to the variable names that matter from a given step instance onward. It
 * collects the current step, every step reachable forward through ConnectedSteps, the transitive
 * data-source steps of these, and any pinned steps in the trail. It then gathers the variable
 * names those steps report, drops script constants, and wraps the current space in an
 * IntersectingTrinketSpace with that name list. Name lists are cached per finder instance, keyed
 * by a hash combined from the steps' identity hashes.
 */
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model
{
    public class UsedTrinketsFinder
    {
        private readonly SimpleLfuCache<int, IReadOnlyList<string>> _cache =
            new SimpleLfuCache<int, IReadOnlyList<string>>(20);


        /// <summary>
        /// Script words removed from the gathered names, so a step using "x" and "true" contributes
        /// only "x".
        /// </summary>
        private static readonly string[] ScriptConstants = {"nil", "this", "true", "false", "simple"};

        public ITrinketSpace Get(ITrinketSpace current, WorkflowStepInstance instance,
            IEnumerable<WorkflowStepInstance> trail) =>
            new IntersectingTrinketSpace(current,
                GetReferencedVariableNames(GetCurrentAndAllConnectedSteps(instance.Step, instance.Step.ConnectedSteps,
                    trail)));

        public HashSet<WorkflowStep> GetCurrentAndAllConnectedSteps(WorkflowStep currentStep,
            IEnumerable<WorkflowStep> steps, IEnumerable<WorkflowStepInstance> trail)
        {
            // The current step is put in the set before traversal. Because AddForwardingStepsToSet
            // starts its visited set from this set, a cycle leading back to the current step stops
            // there.
            var connectedSteps = new HashSet<WorkflowStep> {currentStep};
            AddForwardingStepsToSet(steps, connectedSteps);
            AddDataNodesToSet(currentStep, connectedSteps);
            // Pinned steps from the trail are added on their own, without following their
            // connections or data sources.
            foreach (var pinnedInstance in trail.OfType<PinnedStepInstance>())
                connectedSteps.Add(pinnedInstance.PinnedStep);
            return connectedSteps;
        }

        private static void AddForwardingStepsToSet(IEnumerable<WorkflowStep> steps,
            HashSet<WorkflowStep> connectedSteps)
        {
            // Iterative depth-first walk over forward connections. The visited set keeps cycles
            // from looping forever, and each newly reached step also pulls in its data-source
            // chain.
            var stepStack = new Stack<WorkflowStep>(steps);
            var visited = new HashSet<WorkflowStep>(connectedSteps);
            while (stepStack.TryPop(out var current))
                if (visited.Add(current))
                {
                    connectedSteps.Add(current);
                    AddDataNodesToSet(current, connectedSteps);
                    foreach (var connected in current.ConnectedSteps)
                        stepStack.Push(connected);
                }
        }

        private static void AddDataNodesToSet(WorkflowStep step, HashSet<WorkflowStep> connectedSteps)
        {
            var stepStack = new Stack<WorkflowStep>();
            foreach (var dataSource in step.DataSources)
                stepStack.Push(dataSource.Step);
            // The shared result set doubles as the visited check, so a data-source step already
            // collected is not walked again, which also ends data-source cycles.
            while (stepStack.TryPop(out var current))
                if (connectedSteps.Add(current))
                    foreach (var dataSource in current.DataSources)
                        stepStack.Push(dataSource.Step);
        }

        public IEnumerable<string> GetReferencedVariableNames(HashSet<WorkflowStep> steps)
        {
            // The key is built from identity hashes only. A cache hit returns the earlier array
            // without asking the steps again.
            var key = HashHelper.CombineHashCodes(steps.Select(s => s.Identity.GetHashCode()));
            if (_cache.TryGet(key, out var result))
                return result;
            var usedNames = new HashSet<string>();
            foreach (var name in steps.SelectMany(step => step.GetNamesOfUsedVariables()))
                usedNames.Add(name);
            // Except removes the constants and returns distinct names, so reported names {"a",
            // "nil", "a", "b"} end up as ["a", "b"].
            var names = usedNames.Except(ScriptConstants).ToArray();
            _cache.Put(key, names);
            return names;
        }
    }
}
