/*
 * Base class for connector tasks, with helpers that work over a task's TemplateString inputs.
 * TrySearch reports the first input whose text matches a search condition. The FindErrors
 * overloads check each input's expressions against a variable space and yield one blocking error
 * for each failing input. GetParameterTemplates turns the variables the inputs resolve to into
 * parameter templates. Authorization requirements are null unless a subclass overrides that
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector
{
	public abstract class FlowConnectorTask
	{
		protected bool TrySearch(IEnumerable<TemplateString> inputs, SearchCondition searchCondition, out SearchMatch searchMatch)
		{
			foreach (var ts in inputs)
			{
				if (WorkflowSearch.TryMatchString(ts.ToString(), searchCondition, false, true, out searchMatch))
					return true;
			}
			// The out value must be assigned when nothing matches.
			searchMatch = null;
			return false;
		}

		protected IEnumerable<TaskConfigurationError> FindErrors(IEnumerable<TemplateString> inputs, IVariableSpace variableSpace)
		{
			foreach (var input in inputs)
			{
				string expressionError = string.Empty;
				try
				{
					// The asynchronous check runs on the thread pool and is waited on, so this
					// lazy iterator stays synchronous. An exception whose message is empty
					// produces no error.
					Task.Run(()=>input.CheckExpressionsForStringOutput(variableSpace).AsTask()).GetAwaiter().GetResult();
				}
				catch (Exception ex)
				{
					expressionError = ex.Message;
				}
				if (!string.IsNullOrEmpty(expressionError))
				{
					yield return new TaskConfigurationError($"Expression Error: {expressionError}", true);
				}
			}
		}

		protected IEnumerable<TaskConfigurationError> FindErrors(IEnumerable<Tuple<TemplateString, VariableUsage>> inputs,
			IVariableSpace variableSpace)
		{
			foreach (var input in inputs)
			{
				string expressionError = string.Empty;
				try
				{
					// Same as the other overload, but the expected variable usage is passed to the
					// check.
					Task.Run(()=>input.Item1.CheckExpressionsForStringOutput(variableSpace, input.Item2).AsTask()).GetAwaiter().GetResult();

				}
				catch (Exception ex)
				{
					expressionError = ex.Message;
				}
				if (!string.IsNullOrEmpty(expressionError))
				{
					yield return new TaskConfigurationError($"Expression Error: {expressionError}", true);
				}
			}
		}

		protected async Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IEnumerable<TemplateString> inputs, IVariableSpace variableSpace, bool onlySimple = true)
		{
			var variabels = await inputs.SelectManyAsync(async str =>
			{
				try
				{
					if (onlySimple)
						await str.CheckExpressionsForStringOutput(variableSpace);
					// When onlySimple is set, an input whose expressions fail the check
					// contributes no variables. Any failure to resolve also yields nothing instead
					// of throwing.
					return await str.TryGetResolvedVariablesOrEmpty(variableSpace);
				}
				catch
				{
					return Enumerable.Empty<WorkflowVariable>();
				}
			});

			// Duplicates are removed using the variables' own equality. Each usage string p
			// becomes a template whose text is p in braces; for example, p gives {p}. The result
			// is lazy.
			return variabels.Distinct().Select(b => new VariableUsage(b.Type, b.Name)).Select(v => v.ToString()).Select(p => new TaskParameterTemplate(p, TemplateString.Parse($"{{{p}}}")));
		}

		public virtual ElbeRix.Flow.Connector.TaskAuthorization.IAuthorizationRequirements GetTaskAuthorizationRequirements(ElbeRix.Flow.Connector.TaskAuthorization.IAuthorizationConfiguration configuration = null) => null;
	}
}
