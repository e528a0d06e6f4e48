/*
 * Collects the distinct variable names used by a step and by every step reachable through its
 * connected steps, visiting each reached step once.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model
{
	public class VariableNamesReader
	{
		private readonly List<string> names = new List<string>();
		/// <summary>
		/// Already-visited steps are skipped, so cycles end. Both lists persist, so repeated calls
		/// keep adding to the same result.
		/// </summary>
		private readonly List<WorkflowStep> loadedSteps = new List<WorkflowStep>();

		public List<string> ReadNextStepsVariableNames(WorkflowStep step)
		{
			ReadVariableNames(step);
			return names;
		}

		private void ReadVariableNames(WorkflowStep step)
		{
			names.AddRange(step.GetNamesOfUsedVariables().Where(n => !names.Contains(n)));
			var stepsToLoad = step.ConnectedSteps.Where(s => !loadedSteps.Contains(s)).ToList();
			loadedSteps.AddRange(stepsToLoad);

			foreach (var nextStep in stepsToLoad)
				ReadVariableNames(nextStep);
		}
    }
}
