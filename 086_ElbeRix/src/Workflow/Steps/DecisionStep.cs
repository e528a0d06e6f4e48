using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ElbeRix.Connector.Data;
using Cirrious.MvvmCross.Community.Plugins.Sqlite;
using ElbeRix.Workflow.Scripting;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Variables;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Steps
{
	[Serializable]
	public class DecisionStep : Step
	{
		/// <summary>
		/// Represents a possible path through the decision step.
		/// </summary>
		/// <remarks>
		/// A target condition has a priority as well as an expression. During exit, all target conditions are sorted descending 
		/// according to their priorities. Then, their expressions are tested consecutively. The target belonging to the first
		/// expression which evaluates true is the target of the exit.
		/// </remarks>
		[Serializable]
		public class TargetCondition
		{
			public int Priority { get; set; }

			public FlowScriptExpression Expression { get; set; }
		}

		private List<TargetCondition> conditions;
		
		[JsonProperty]
		public List<TargetCondition> TargetConditions
		{
			get
			{
				// Never returns null; the list is created on first access, including after null is
				// assigned.
				return conditions ?? (conditions = new List<TargetCondition>());
			}
			set
			{
				conditions = value;
			}
		}

		public DecisionStep()
		{
			TargetConditions = new List<TargetCondition>();
		}

		private MultilanguageString clientMessage;
		[JsonProperty]
		public MultilanguageString ClientMessage
		{
			get
			{
				return clientMessage ?? (clientMessage = new MultilanguageString());
			}
			set
			{
				clientMessage = value;
			}
		}


		/// <summary>
		/// Targets must be in the same order as TargetConditions, since the position of the chosen
		/// condition selects the target.
		/// </summary>
		public override async Task<Step> ExitAsync (WorkflowTrinkets trinkets, IWorkflowTaskScheduler scheduler)
		{
			// Conditions are evaluated lazily from highest priority down and stop at the first
			// true one; equal priorities keep list order.
			foreach(var target in TargetConditions.OrderByDescending(x => x.Priority).Where(tc => TrinketConvert.Convert<BooleanTrinket> (tc.Expression.Evaluate(trinkets, scheduler)).Value)) {
				return Targets.ElementAt(TargetConditions.IndexOf(target));
			}

			// Reached when no condition is true or there are no conditions.
			throw new Exception("Decision Step could not choose any output path.");
		}
	}
}
