using System;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using System.Linq;
using ElbeRix.Workflow.Variables;
using ElbeRix.Connector;

namespace ElbeRix.Workflow.Steps
{
	public class AssertionException : Exception
	{
		public AssertionException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// This step raises an exception, if its condition evaluates to true. The message is taken in the first available language of the execution.
	/// </summary>
	[Serializable]
	public class AssertionStep : DecisionStep
	{
		/// <summary>
		/// Exactly one target condition is expected; none or several make Single throw.
		/// </summary>
		public override async Task<Step> ExitAsync (WorkflowTrinkets trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			if (trinkets == null) {
				throw new ArgumentNullException ("trinkets");
			}

			var languages = trinkets.CurrentExecution.LanguageCodes;
			
			if(TrinketConvert.Convert<BooleanTrinket> (TargetConditions.Single().Expression.Evaluate(trinkets, workflowTaskScheduler)).Value)
			{
				// The message is taken in the first language of the execution that has one; an
				// empty result falls back to a fixed text.
				var result = await ClientMessage.FirstOrEmpty(languages).ResolveToStringAsync(trinkets, workflowTaskScheduler);
				if(String.IsNullOrEmpty(result)) {
					result = "Assertion failed";
				}
				throw new AssertionException(result);
			}
			// The condition being false means the check passed and the flow continues to the first
			// target, or ends if there is none.
			return Targets.FirstOrDefault ();
		}
	}
}
