/*
 * Resolves script variables against a map of trinket proxies. Each lookup asks the named proxy to
 * compute its trinket asynchronously, blocks until it finishes and wraps the result as a value
 * object. The map's keys answer existence checks and the list of variables.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Scripting.Compilation;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Scripting.Runtime
{
	/// <summary>
	/// An <see cref="IExpressionScope"/> based on a map of <see cref="TrinketProxy"/> instances.
	/// </summary>
	internal class TrinketExpressionScope : IExpressionScope
	{
		private IReadOnlyDictionary<string, TrinketProxy> trinkets;
		private IWorkflowTaskScheduler workflowTaskScheduler;

		public TrinketExpressionScope(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			this.trinkets = trinkets;
			this.workflowTaskScheduler = workflowTaskScheduler;
		}

		public IValue ResolveVariable(string symbol)
		{
			try
			{
				return
					new TrinketValueObject(trinkets[symbol].ResolveAsync(trinkets, workflowTaskScheduler).Result);
			}
			catch (AggregateException e)
			{
				// Blocking on Result wraps failures in an AggregateException, so this rethrows the
				// proxy's own exception when one is present.
				throw e.InnerException ?? e;
			}
		}

		public bool HasVariable(string symbol)
		{
			return trinkets.ContainsKey(symbol);
		}

		public IEnumerable<string> AllVariables
		{
			get { return trinkets.Keys; }
		}
	}
}
