/*
 * Works out, for each workflow step, which variables are in scope when it runs and which it
 * outputs. The constructor walks every path from the entry points and records each step's
 * predecessors. Make then requests every step's variable space, which recursively computes and
 * caches predecessors' output spaces through stepAnalyzer, and stores the union of those spaces as
 * Universe. A step's input is the intersection of its predecessors' outputs plus the globals.
 * Instances exist only through Make, so Universe is always set once callers get one.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.Analysis
{
	public class VariableScopeAnalysis
	{
		/// <summary>
		/// Null until Make calls SetUniverse after construction.
		/// </summary>
		private WorkflowVariableCollection universe;
		readonly ICanAnalyzeWorkflowSteps stepAnalyzer;
		readonly WorkflowVariableCollection globals;

		public static async ValueTask<VariableScopeAnalysis> Make(Workflow workflow, ICanAnalyzeWorkflowSteps stepAnalyzer, IVariableSpace globals)
		{
			var analysis = new VariableScopeAnalysis(workflow, stepAnalyzer, globals);
			// Each GetVariableSpace call fills variableMap and outputMap, so later calls reuse
			// those caches.
			analysis.SetUniverse(
				await WorkflowVariableCollection.UnionAsync(
					workflow.AllSteps.ToAsyncEnumerable().SelectAwait(async x => await analysis.GetVariableSpace(x, workflow))
				)
			);
			return analysis;
		}

		void SetUniverse(WorkflowVariableCollection collection)
		{
			universe = collection;
		}

		/// <summary>
		/// Cached output space for each step. A null entry marks a step whose computation is still
		/// in progress.
		/// </summary>
		readonly Dictionary<WorkflowStep, WorkflowVariableCollection> variableMap = new Dictionary<WorkflowStep, WorkflowVariableCollection>();
		/// <summary>
		/// Variables each step produces itself, computed once from the input seen on the first
		/// request.
		/// </summary>
		readonly Dictionary<WorkflowStep, WorkflowVariableCollection> outputMap = new Dictionary<WorkflowStep, WorkflowVariableCollection>();
		/// <summary>
		/// Predecessors of each reachable step. Entry points get an empty set.
		/// </summary>
		readonly Dictionary<WorkflowStep, HashSet<WorkflowStep>> paths = new Dictionary<WorkflowStep, HashSet<WorkflowStep>>();

		VariableScopeAnalysis(Workflow workflow, ICanAnalyzeWorkflowSteps stepAnalyzer, IVariableSpace globals)
		{
			this.stepAnalyzer = stepAnalyzer;
			this.globals = new WorkflowVariableCollection(globals);
			// Only steps reachable from an entry point get an entry in paths.
			foreach (var entryPoint in workflow.EntryPoints)
				BuildPaths(null, entryPoint, new List<WorkflowStep>(2048));
		}

		/// <summary>
		/// Collection of all potential variables for the entire workflow
		/// </summary>
		public WorkflowVariableCollection Universe => universe;

		/// <summary>
		/// Gets the <see cref="WorkflowVariableCollection"/> for a specific <see cref="WorkflowStep"/>
		/// </summary>
		/// <param name="step">Step for which to get the varaible collection</param>
		/// <param name="workflow">The <see cref="Workflow"/> that the <paramref name="step"/> belongs to</param>
		public async ValueTask<WorkflowVariableCollection> GetVariableSpace(WorkflowStep step, Workflow workflow)
		{
			if (step == null)
				throw new ArgumentNullException(nameof(step));

			// Unreachable steps get an empty collection, without even the globals.
			if (paths.TryGetValue(step, out HashSet<WorkflowStep> parents))
			{
				// A variable is in scope only if every predecessor outputs it. For example,
				// outputs {a,b} and {a} give {a} plus the globals.
				return (await WorkflowVariableCollection.IntersectAsync(parents.ToAsyncEnumerable().SelectAwait(
					async x => await GetOutputVariableSpace(x, workflow)
				))).Union(globals);
			}
			return WorkflowVariableCollection.Empty();
		}

		void BuildPaths(WorkflowStep prevStep, WorkflowStep currentStep, List<WorkflowStep> visited)
		{
			// visited is kept sorted by hash code so BinarySearch works. It holds only the current
			// path, because each step is removed again on return.
			var index = visited.BinarySearch(currentStep, new ReferenceComparer());

			if (index >= 0) // Negative value means value was not found
				return;

			// ~index turns the negative search result into the insertion point that keeps the list
			// sorted.
			visited.Insert(~index, currentStep);

			{
				HashSet<WorkflowStep> parents = null;
				if (!paths.TryGetValue(currentStep, out parents))
					parents = paths[currentStep] = new HashSet<WorkflowStep>();
				// Recursion continues only when this predecessor is new for the step, so an edge
				// already recorded is not expanded again.
				if (prevStep == null || parents.Add(prevStep))
				{
					foreach (var nextStep in currentStep.ConnectedSteps)
						BuildPaths(currentStep, nextStep, visited);
				}
			}

			// ~index is still correct here: deeper calls insert and remove their own entries in
			// pairs, leaving the list as it was right after the insert.
			visited.RemoveAt(~index);
		}

		async ValueTask<WorkflowVariableCollection> GetOutputVariableSpace(WorkflowStep step, Workflow workflow)
		{
			if (variableMap.TryGetValue(step, out var result))
				return result;

			// The null marker breaks cycles. A step reached again during its own computation
			// returns null, and the Where filters below drop it.
			variableMap[step] = null; // To avoid endless recursion

			// Steps that forward variables from all arms merge predecessors' outputs by union.
			// Other steps keep only the variables common to all predecessors.
			result = stepAnalyzer.ForwardsVariablesFromAllArms(step) 
				? await WorkflowVariableCollection.UnionAsync(paths[step].ToAsyncEnumerable().SelectAwait(
					async x => await GetOutputVariableSpace(x, workflow)
				).Where(x => x != null))
				: await WorkflowVariableCollection.IntersectAsync(paths[step].ToAsyncEnumerable().SelectAwait(
					async x => await GetOutputVariableSpace(x, workflow)
				).Where(x => x != null));

			result = result.Union(globals);
			var output = (await CalculateOutputVariables(step, result));
			// A step that clears history exposes only its own outputs. Otherwise its outputs are
			// added only when it belongs to this workflow or changes scope; in every other case
			// the inherited space passes through unchanged.
			if (step.ClearsVariableHistory)
				result = output;
			else if (step.Workflow == workflow || step.ScopeChange)
				foreach (var variable in output)
					result.Add(variable);

			return variableMap[step] = result;
		}

		public WorkflowVariableCollection GetOutputVariables(WorkflowStep step)
		{
			// Steps whose output was never computed get an empty collection.
			if (!outputMap.TryGetValue(step, out var result))
				return WorkflowVariableCollection.Empty();

			return result;
		}

		async ValueTask<WorkflowVariableCollection> CalculateOutputVariables(WorkflowStep step, WorkflowVariableCollection input)
		{
			// Outputs are computed once, so later calls ignore the input argument.
			if (outputMap.TryGetValue(step, out var output))
				return output;

			var result = new WorkflowVariableCollection(await stepAnalyzer.TryGetOutput(step, input));
			outputMap[step] = result;
			return result;
		}

		/// <summary>
		/// Orders steps by GetHashCode, so two steps with equal hash codes compare as the same
		/// step.
		/// </summary>
		class ReferenceComparer : IComparer<WorkflowStep>
		{
			public int Compare(WorkflowStep x, WorkflowStep y)
			{
				var xRef = x.GetHashCode();
				var yRef = y.GetHashCode();
				return xRef.CompareTo(yRef);
			}
		}
	}
}
