/*
 * Computes, for each reachable step, the names of variables used by that step or by any step after
 * it. The constructor first walks the graph depth-first from each entry point. It records each
 * step's own names plus those of newly reached successors, and notes successors reached before as
 * loop steps. It then merges loop steps whose usage is settled, propagates successors' names
 * backwards until nothing changes, and finally removes duplicates. GetUsedVariables reads the
 * result and throws for steps never reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
	public class VariableUsageAnalysis
	{
        /// <summary>
        /// Usage for each step, filled during the walk and completed by the constructor's later
        /// passes.
        /// </summary>
        readonly Dictionary<WorkflowStep, VariableUseInfo> usedVariablesMap = new Dictionary<WorkflowStep, VariableUseInfo>();

        public VariableUsageAnalysis(Workflow workflow)
        {
            foreach (var entryPoint in workflow.EntryPoints)
                CalculateVariableUsage(entryPoint, new List<WorkflowStep>(2048));

            // Repeats until no step has pending loop steps. ResolveLoopSteps clears them all after
            // a round that resolves nothing, so this loop always ends.
            do
            {
            } while (ResolveLoopSteps());

            // Steps copied their successors' lists before loops were resolved, so carry the
            // variables of each following step back to the steps before it until nothing changes.
            bool changed;
            do
            {
                changed = false;
                foreach (var step in usedVariablesMap)
                    foreach (var next in step.Key.ConnectedSteps)
                        if (usedVariablesMap.TryGetValue(next, out var nextInfo))
                        {
                            // The loop ends because lists only grow and the set of names is
                            // finite.
                            var missing = nextInfo.UsedVariables.Except(step.Value.UsedVariables).ToList();
                            if (missing.Any())
                            {
                                step.Value.UsedVariables.AddRange(missing);
                                changed = true;
                            }
                        }
            } while (changed);

            // Duplicates gathered in the earlier passes are removed only here.
            foreach (var step in usedVariablesMap)
                step.Value.UsedVariables = step.Value.UsedVariables.Distinct().ToList();
        }

        public List<string> GetUsedVariables(WorkflowStep step)
        {
            if (usedVariablesMap.TryGetValue(step, out var result))
            {
                return result.UsedVariables;
            }

            // Steps not reachable from any entry point have no entry.
            throw new Exception($"Variables usage for step {step.Identity} is not calculated");
        }

        List<string> CalculateVariableUsage(WorkflowStep currentStep, List<WorkflowStep> analyzedSteps)
        {
            if (usedVariablesMap.TryGetValue(currentStep, out var result))
            {
                return result.UsedVariables;
            }

            // analyzedSteps is shared across the whole walk and never shrinks. Any step reached
            // before, anywhere and not only on the current path, is therefore treated as a loop
            // step.
            var newSteps = currentStep.ConnectedSteps.Where(s => !analyzedSteps.Contains(s)).ToList();
            var loopSteps = currentStep.ConnectedSteps.Where(analyzedSteps.Contains).ToList();
            analyzedSteps.AddRange(newSteps);

            // This query is lazy. The successors are analyzed only when the AddRange below
            // enumerates it, after this step's own names have been read.
            IEnumerable<string> usedVariables = newSteps.SelectMany(s => CalculateVariableUsage(s, analyzedSteps));
            var foundVariables = currentStep.GetNamesOfUsedVariables().ToList();

            foundVariables.AddRange(usedVariables);
            // The map entry holds the same foundVariables list, so the AddRange below also updates
            // the stored usage.
            usedVariablesMap[currentStep] = new VariableUseInfo { UsedVariables = foundVariables, LoopSteps = loopSteps };

            // Loop steps already in the map with no pending loops contribute their names now. The
            // rest contribute nothing, and all of them stay listed for ResolveLoopSteps.
            foundVariables.AddRange(loopSteps.SelectMany(TryToResolve));

            return usedVariablesMap[currentStep].UsedVariables;
        }

        private bool ResolveLoopSteps()
        {
            var resolvedAny = false;
            foreach (var step in usedVariablesMap.Where(s => s.Value.LoopSteps.Any()))
            {
                var loopSteps = new List<WorkflowStep>();
                foreach (var loopStep in step.Value.LoopSteps)
                {
                    var variables = TryToResolve(loopStep);
                    // A loop step counts as resolved only when it has no pending loop steps of its
                    // own. Its names are then added and it is dropped from the list.
                    if (usedVariablesMap[loopStep].LoopSteps.Count == 0)
                    {
                        step.Value.UsedVariables.AddRange(variables);
                        loopSteps.Add(loopStep);
                    }
                }

                // Removal waits until the inner loop ends, because the list cannot change while it
                // is being enumerated.
                foreach (var removedLoop in loopSteps)
                {
                    step.Value.LoopSteps.Remove(removedLoop);
                    resolvedAny = true;
                }
            }

            // Steps still pending wait on each other. Their usage is merged by the constructor's
            // pass over all connections, so they are only released here.
            if (!resolvedAny)
                foreach (var info in usedVariablesMap.Values)
                    info.LoopSteps.Clear();

            return usedVariablesMap.Any(s => s.Value.LoopSteps.Any());
        }

        private List<string> TryToResolve(WorkflowStep loopStep)
        {
            // Gives the stored list itself, not a copy, and only when the step has no pending loop
            // steps. Otherwise it gives an empty list.
            var loopStart = usedVariablesMap.FirstOrDefault(s => loopStep == s.Key && !s.Value.LoopSteps.Any());

            if (loopStart.Key == null)
                return new List<string>();

            return loopStart.Value.UsedVariables;
        }

        /// <summary>
        /// Names may repeat until the constructor's final Distinct pass.
        /// </summary>
        private class VariableUseInfo
        {
            public List<string> UsedVariables { get; set; }
            public List<WorkflowStep> LoopSteps { get; set; }

            public VariableUseInfo()
            {
                LoopSteps = new List<WorkflowStep>();
                UsedVariables = new List<string>();
            }
        }
    }
}
