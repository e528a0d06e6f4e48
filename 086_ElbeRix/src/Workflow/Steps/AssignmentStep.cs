/*
 * Assigns variables in order, resolving each expression against the current trinkets and writing
 * the result back into them, so a later assignment can read an earlier one. It then exits to the
 * single target, if any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ElbeRix.Workflow.Variables;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Steps
{
	[Serializable]
	public class AssignmentStep : Step
	{
		[Serializable]
		public class Assignment
		{
			public string TargetVariable { get; set; }

			public VariableString Expression { get; set; }
		}

		[JsonProperty]
		public List<Assignment> Assignments { get; set; }

		public override async Task<Step> ExitAsync (WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null) {
				throw new ArgumentNullException ("trinkets");
			}

			foreach(var ass in Assignments) {
				var value = (await ass.Expression.ResolveAsync(trinkets, workflowTaskScheduler)).ToList();
				// One resolved value keeps its trinket type. Zero or several values are joined by
				// ToString into one StringTrinket, so an empty result stores an empty string.
				if(value.Count == 1)
				{
					trinkets [ass.TargetVariable] = value[0];
				}
				else
				{
					trinkets [ass.TargetVariable] = new StringTrinket (value.Aggregate(new System.Text.StringBuilder(), (b,x) => b.Append(x.ToString())).ToString());
				}
			}

			return Targets.SingleOrDefault (); // There should be 0 or 1 targets
		}
	}
}
