/*
 * Works out which workflow variables are in scope at each step. The constructor first walks every
 * path from each entry point, storing for each step the set of steps that lead into it. Output
 * spaces are then computed recursively and memoized: the outputs of a step's predecessors are
 * merged, the globals added, and the step's own outputs applied. The constructor also fills the
 * universe, the union of all the step spaces, so the per-step results are cached once construction
 * finishes.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Linq;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
    public class VariableScopeAnalysis
    {
        /// <summary>
        /// Orders steps by hash code so the visited list can stay sorted and be searched with
        /// BinarySearch.
        /// </summary>
        private class ReferenceComparer : IComparer<WorkflowStep>
        {
            public int Compare(WorkflowStep x, WorkflowStep y)
            {
                var h1 = x.GetHashCode();
                var h2 = y.GetHashCode();

                return h1.CompareTo(h2);
            }
        }

        readonly Dictionary<WorkflowStep, WorkflowVariableCollection> variableMap;
        readonly Dictionary<WorkflowStep, WorkflowVariableCollection> outputMap;
        /// <summary>
        /// For each reached step, the steps found directly before it on some path.
        /// </summary>
        readonly Dictionary<WorkflowStep, HashSet<WorkflowStep>> paths;
        readonly WorkflowVariableCollection universe;
        readonly ICanAnalyzeWorkflowSteps stepAnalyzer;
        readonly WorkflowVariableCollection globals;

        public static VariableScopeAnalysis Make(Workflow workflow, ICanAnalyzeWorkflowSteps stepAnalyzer, IVariableSpace globals)
        {
            return new VariableScopeAnalysis(workflow, stepAnalyzer, globals);
        }

        VariableScopeAnalysis(Workflow workflow, ICanAnalyzeWorkflowSteps stepAnalyzer, IVariableSpace globals)
        {
            variableMap = new Dictionary<WorkflowStep, WorkflowVariableCollection>();
            outputMap = new Dictionary<WorkflowStep, WorkflowVariableCollection>();
            paths = new Dictionary<WorkflowStep, HashSet<WorkflowStep>>();

            this.stepAnalyzer = stepAnalyzer;
            this.globals = new WorkflowVariableCollection(globals);

            foreach (var ep in workflow.EntryPoints)
            {
                var visited = new List<WorkflowStep>();
                // Visited holds only the current path, so each entry point starts with an empty
                // list.
                visited.Capacity = 2048;
                BuildPaths(null, ep, visited);
            }

            // Universe
            var allVars = workflow.AllSteps.Select(x => GetVariableSpace(x, workflow));
            // A step that no entry point reaches has no paths entry and adds an empty space.
            universe = WorkflowVariableCollection.Union(allVars);
        }

        public WorkflowVariableCollection Universe { get { return universe; } }

        public WorkflowVariableCollection GetVariableSpace(WorkflowStep step, Workflow workflow)
        {
            if (step == null)
                throw new ArgumentNullException("step");

            // The scope at a step is what all its predecessors output in common, plus the globals.
            if (paths.ContainsKey(step))
                return WorkflowVariableCollection.Intersect(paths[step].Select(x => GetOutputVariableSpace(x, workflow))).Union(globals);

            // This can occur during sibling scoping if not all workflow steps have been copied when this method is executed.
            return WorkflowVariableCollection.Empty();
        }

        void BuildPaths(WorkflowStep prevStep, WorkflowStep currentStep, List<WorkflowStep> visited)
        {
            // A step already on the current path means a cycle, so the walk stops there.
            var index = visited.BinarySearch(currentStep, new ReferenceComparer());

            if (index >= 0)
                return;

            visited.Insert(~index, currentStep);

            {
                HashSet<WorkflowStep> set = null;

                if (!paths.TryGetValue(currentStep, out set))
                    set = paths[currentStep] = new HashSet<WorkflowStep>();

                // The walk goes on only at an entry point or when this predecessor is new for the
                // step, so each incoming edge is followed at most once.
                if (prevStep == null || set.Add(prevStep))
                    foreach (var next in currentStep.ConnectedSteps)
                        BuildPaths(currentStep, next, visited);
            }

            // The recursive calls restore the list to its earlier contents, so ~index still points
            // at the step inserted above.
            visited.RemoveAt(~index);
        }

        WorkflowVariableCollection GetOutputVariableSpace(WorkflowStep step, Workflow workflow)
        {
            WorkflowVariableCollection result;

            if (variableMap.TryGetValue(step, out result))
                return result;

            // The null marker breaks cycles: a recursive call that comes back to this step gets
            // null, which the Where below filters out.
            variableMap[step] = null;

            WorkflowVariableCollection allDownstreamVariables = null;
            var upstreamPaths = paths[step].Select(x => GetOutputVariableSpace(x, workflow)).Where(x => x != null);

            // Steps that forward from all arms take the union of the incoming spaces; others keep
            // only the variables that every arm provides.
            if (stepAnalyzer.ForwardsVariablesFromAllArms(step))
                allDownstreamVariables = WorkflowVariableCollection.Union(upstreamPaths);
            else
                allDownstreamVariables = WorkflowVariableCollection.Intersect(upstreamPaths);

            allDownstreamVariables = allDownstreamVariables.Union(globals);

            var produced = CalculateOutputVariables(step, allDownstreamVariables);

            // Steps that clear history pass on only what they produce, and this drops the globals
            // added above.
            if (step.ClearsVariableHistory)
                allDownstreamVariables = produced;
            else
            {
                // Produced variables are added only for steps of this workflow or steps that
                // change scope.
                if (step.Workflow == workflow || step.ScopeChange)
                {
                    foreach (var v in produced)
                        allDownstreamVariables.Add(v);
                }
            }

            return (variableMap[step] = allDownstreamVariables);
        }

        public IEnumerable<string> FindNondisposableVariables(WorkflowStep step, ICanAnalyzeWorkflowStepVariableUsages usageAnalyzer)
        {
            // Gathers the steps that list the given step as a predecessor, i.e. its direct
            // successors, and returns their required root variables, without duplicates.
            var allRefs = paths
                            .Where(p => p.Value.Contains(step))
                            .Select(p => p.Key).Distinct()
                            .SelectMany(s => usageAnalyzer.GetRequiredRootVariables(s)).Distinct();

            return allRefs;
        }

        public WorkflowVariableCollection GetOutputVariables(WorkflowStep step)
        {
            if (outputMap.ContainsKey(step))
                return outputMap[step];

            return WorkflowVariableCollection.Empty();
        }

        private WorkflowVariableCollection CalculateOutputVariables(WorkflowStep step, WorkflowVariableCollection input)
        {
            // The first input computed for a step is cached, and later calls return that result
            // whatever input they pass.
            if (outputMap.ContainsKey(step))
                return outputMap[step];

            var result = new WorkflowVariableCollection(stepAnalyzer.TryGetOutput(step, input));
            outputMap[step] = result;

            return result;
        }
    }
}
