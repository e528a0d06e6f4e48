using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    /// <summary>
    /// Works out, for every step reachable from an entry point, the variable names used by that
    /// step and all steps after it, including those reached through loops.
    /// </summary>
    public class VariableUsageAnalysis
    {
        private readonly Dictionary<WorkflowStep, VariableUseInfo> usedVariablesMap;

        class VariableUseInfo
        {
            public List<string> UsedVariables { get; set; }
            public List<WorkflowStep> LoopSteps { get; set; }
            public VariableUseInfo()
            {
                LoopSteps = new List<WorkflowStep>();
                UsedVariables = new List<string>();
            }
        }

        public VariableUsageAnalysis(Workflow workflow)
        {
            usedVariablesMap = new Dictionary<WorkflowStep, VariableUseInfo>();
            // Each entry point starts its own visited list, but results already in the map are
            // reused, so a step shared by two entry points is analysed once.
            foreach (var entryPoint in workflow.EntryPoints)
                CalculateVariableUsage(entryPoint, new List<WorkflowStep> { Capacity = 2048 });
            // Repeats until no step has pending loop targets; loop targets that wait on each other
            // are released once a pass resolves nothing, and merged by the pass below.
            while (ResolveLoopSteps()) { }
            // Steps copied their children's lists before loops were resolved, so carry the
            // variables of each following step back to the steps before it until nothing changes.
            bool changed;
            do
            {
                changed = false;
                foreach (var pair in usedVariablesMap)
                    foreach (var next in pair.Key.ConnectedSteps)
                        if (usedVariablesMap.TryGetValue(next, out var nextInfo))
                        {
                            var missing = nextInfo.UsedVariables.Except(pair.Value.UsedVariables).ToList();
                            if (missing.Any())
                            {
                                pair.Value.UsedVariables.AddRange(missing);
                                changed = true;
                            }
                        }
            } while (changed);
            foreach (var pair in usedVariablesMap)
                pair.Value.UsedVariables = pair.Value.UsedVariables.Distinct().ToList();
        }

        public List<string> GetUsedVariables(WorkflowStep step)
        {
            if (usedVariablesMap.ContainsKey(step))
                return usedVariablesMap[step].UsedVariables;
            throw new System.Exception($"Variables usage for step {step.Identity} is not calculated");            
        }

        private List<string> CalculateVariableUsage(WorkflowStep currentStep, List<WorkflowStep> analyzedSteps)
        {
            if (usedVariablesMap.ContainsKey(currentStep))
                return usedVariablesMap[currentStep].UsedVariables;

            // Targets already in the visited list are back edges; they are deferred as loop steps
            // rather than recursed into, which stops infinite recursion.
            var childScope = currentStep.ConnectedSteps.Where(s => !analyzedSteps.Contains(s)).ToList();
            var loop = currentStep.ConnectedSteps.Where(analyzedSteps.Contains).ToList();
            // Children are marked visited before recursing, so a sibling reached again deeper down
            // counts as a loop rather than a second descent.
            analyzedSteps.AddRange(childScope);
            var childScopeResult = childScope.SelectMany(s => CalculateVariableUsage(s, analyzedSteps));

            var usedVarNames = currentStep.GetNamesOfUsedVariables().ToList();
            usedVarNames.AddRange(childScopeResult);
            // A loop target contributes now only if it is already finished; otherwise it adds
            // nothing and stays in LoopSteps for the resolve pass.
            usedVarNames.AddRange(loop.SelectMany(x => TryToResolve(x)));

            var result = new VariableUseInfo()
            {
                UsedVariables = usedVarNames,
                LoopSteps = loop
            };

            usedVariablesMap[currentStep] = result;
            return usedVariablesMap[currentStep].UsedVariables;
        }

        /// <summary>
        /// Returns true while any step still has unresolved loop targets.
        /// </summary>
        private bool ResolveLoopSteps()
        {
            var resolvedAny = false;
            var loopSteps = usedVariablesMap
                .Where(s => s.Value.LoopSteps.Any());
            foreach (var element in loopSteps)
            {
                var resolved = new List<WorkflowStep>();
                foreach (var loopStep in element.Value.LoopSteps)
                {
                    var usedVars = TryToResolve(loopStep);
                    // The target is resolved once it has no pending loop steps of its own, even if
                    // it uses no variables; otherwise it stays pending. Every loop target was
                    // analysed before this pass, so it is in the map.
                    if (usedVariablesMap[loopStep].LoopSteps.Any())
                        continue;
                    element.Value.UsedVariables.AddRange(usedVars);
                    resolved.Add(loopStep);
                }
                foreach (var resolvedStep in resolved)
                {
                    element.Value.LoopSteps.Remove(resolvedStep);
                    resolvedAny = true;
                }
            }
            // Steps still pending wait on each other. Their usage is merged by the constructor's
            // pass over all connections, so they are only released here.
            if (!resolvedAny)
                foreach (var info in usedVariablesMap.Values)
                    info.LoopSteps.Clear();
            var hasUnresolved = usedVariablesMap.Any(s => s.Value.LoopSteps.Any());

            return hasUnresolved;
        }

        /// <summary>
        /// Gives the target's variables only when it is in the map and has no pending loop steps of
        /// its own; otherwise gives an empty list.
        /// </summary>
        private List<string> TryToResolve(WorkflowStep loopStep)
        {
                var resolved = usedVariablesMap.FirstOrDefault(s =>
                    ReferenceEquals(loopStep, s.Key) && !s.Value.LoopSteps.Any());
                return resolved.Key != null
                    ? resolved.Value.UsedVariables : new List<string>();

        }
    }
}
