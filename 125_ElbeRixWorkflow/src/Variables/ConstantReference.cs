/*
 * A reference that resolves to its fixed string Value, whatever trinkets are in scope.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using Environment = System.Environment;

namespace ElbeRix.Workflow.Variables
{
    [Serializable]
    public class ConstantReference : WorkflowVariableReference
    {
	    [Obsolete("Used only by XmlSerializer", true)]
		public ConstantReference()
        { }

	    public ConstantReference(string value)
        {
            Value = value;
		}
		public string Value { get; set; }
		
		/// <summary>
		/// Ignores both arguments and contains no await, so the returned task is already completed
		/// with a new StringTrinket.
		/// </summary>
		public override async Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, Trinkets.TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			return new StringTrinket(Value);
		}
		
		/// <summary>
		/// Returns Value itself, which may be null.
		/// </summary>
		public override string ToString() => Value;

		/// <summary>
		/// A constant uses no variable, so there is no usage.
		/// </summary>
		public override VariableUsage ToVariableUsage() => null;
	}
}
