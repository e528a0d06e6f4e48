/*
 * Gathers the variable names used by a step and by every step reachable through ConnectedSteps.
 * Names are kept without duplicates. Both lists live as long as the reader, so a reused reader
 * keeps adding to earlier results.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model
{
	public class VariableNamesReader
	{
		private readonly List<string> names = new List<string>();
		private readonly List<WorkflowStep> loadedSteps = new List<WorkflowStep>();

		public List<string> ReadNextStepsVariableNames(WorkflowStep step)
		{
			ReadVariableNames(step);
			return names;
		}

		private void ReadVariableNames(WorkflowStep step)
		{
			names.AddRange (step.GetNamesOfUsedVariables ().Where (n=>!names.Contains(n)));

			var stepsToProcess = step.ConnectedSteps.Where (s => !loadedSteps.Contains (s)).ToList();
			// Steps are marked as loaded before recursing, so a cycle in the step graph ends
			// instead of recursing forever.
			loadedSteps.AddRange (stepsToProcess);
			foreach (var currentStep in stepsToProcess)
			{
				ReadVariableNames(currentStep);
			}
		}
	}
}
