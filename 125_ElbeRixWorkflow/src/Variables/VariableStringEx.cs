/*
 * Extension methods that turn a VariableString into trinkets or text by resolving each of its
 * segments against a name-to-proxy dictionary and a task scheduler. ResolveAsync does the
 * resolving, and ResolveToStringAsync joins its results into text. The synchronous ResolveToString
 * blocks on that task, and ResolveToTrinket builds on it. Overloads that take plain trinket
 * dictionaries wrap each value in a TrinketValue and pass a null scheduler.
 * SafeGetVariableReferences runs CheckExpressions, ignores any failure from it, and then reads the
 * references.
 */
using System;
using ElbeRix.Workflow.Variables;
using System.Collections.Generic;
using ElbeRix.Workflow.Trinkets;
using System.Linq;
using System.Text;
using ElbeRix.Connector.Data;
using System.Threading.Tasks;

namespace ElbeRix.Workflow.Variables
{
	public static class VariableStringEx
	{
		public static async Task<IEnumerable<Trinket>> ResolveAsync(this VariableString str, IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// A null string gives an empty sequence instead of throwing, which
			// ResolveToStringAsync then turns into an empty string.
			if (str == null)
			{
				return Enumerable.Empty<Trinket>();
			}
			var result = new List<Trinket>();
			// Each segment is awaited before the next one starts, so the results keep the order of
			// the segments.
			foreach (var segment in str.Segments)
			{
				result.Add(await segment.ResolveAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false));
			}
			return result;
		}

		public static async Task<string> ResolveToStringAsync(this VariableString str, IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			var trinketResult = await ResolveAsync(str, trinkets, workflowTaskScheduler).ConfigureAwait(false);
			var builder = (trinketResult ?? Enumerable.Empty<Trinket>()).Aggregate(new StringBuilder(), (b, x) => b.Append(x.ToString()));
			// Every "|" in the joined text becomes a newline, including one that came from a
			// resolved value; for example "a|b" becomes "a", a newline, then "b".
			return builder.ToString().Replace("|", Environment.NewLine);
		}

		public static Trinket ResolveToTrinket(this VariableString str, IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{

			// A string that is not a single expression always yields a StringTrinket; only a
			// single expression keeps the trinket type that its evaluation returns.
			if (!str.IsSingleExpression)
			{
				return new StringTrinket(str.ResolveToString(trinkets, workflowTaskScheduler));
			}
			return str.GetSingleExpression().Evaluate(trinkets, workflowTaskScheduler);
		}

		public static Trinket ResolveToTrinket(this VariableString str, IReadOnlyDictionary<string, Trinket> trinkets)
		{
			return ResolveToTrinket(str, trinkets.ToDictionary(pair => pair.Key, pair => (TrinketProxy)new TrinketValue(pair.Value)), null);
		}

		public static string ResolveToString(this VariableString str, IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			// This blocks on Task.Result, so a failure during resolution surfaces wrapped in an
			// AggregateException.
			return str.ResolveToStringAsync(trinkets, workflowTaskScheduler).Result;
		}

		public static string ResolveToString(this VariableString str, IDictionary<string, Trinket> trinkets)
		{
			return ResolveToString(
				str,
				trinkets.ToDictionary(pair => pair.Key, pair => (TrinketProxy)new TrinketValue(pair.Value)), null);
		}

		public static IEnumerable<WorkflowVariableReference> SafeGetVariableReferences(this VariableString str, WorkflowVariableCollection variableSpace)
		{
			try
			{
				str.CheckExpressions(variableSpace);
			}
			catch (Exception)
			{
				// do nothing
			}
			// VariableReferences is read even when CheckExpressions threw; a null value is
			// returned as an empty sequence.
			return str.VariableReferences ?? Enumerable.Empty<WorkflowVariableReference>();
		}
	}
}
