/*
 * Exposes a map of names to trinket proxies as an expression scope. Looking up a name resolves its
 * proxy synchronously through the shared task scheduler and wraps the result in a
 * TrinketValueObject. The listing and existence checks read only the map's keys and resolve
 * nothing.
 */
using ElbeRix.Workflow.Scripting;
using ElbeRix.Workflow.Trinkets;
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Runtime
{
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
                // Blocks on the asynchronous resolve and passes the whole proxy map along with the
                // scheduler. An unknown symbol makes the dictionary indexer throw
                // KeyNotFoundException rather than returning undefined, so callers can check
                // HasVariable first.
                var trinket = trinkets[symbol].ResolveAsync(trinkets, workflowTaskScheduler).Result;
                return new TrinketValueObject(trinket);
            }
            catch(AggregateException e)
            {
                // Unwraps the AggregateException raised by .Result so callers receive the
                // underlying failure instead of the wrapper.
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
