/*
 * Shared base for read queries: normalises the text, checks parameter values before execution and
 * adds parameters to the required variables.
 */
namespace Elberix.Connector.Database.Shared.Query
{
	using System.Collections.Generic;
	using System.Linq;

	using Elberix.Connector.Shared.DesignTime.Model;

	public abstract class Query : Command
	{
		protected Query(string commandText, DatabaseLanguage language)
			: base(language.RemoveComments(commandText.TrimEnd(new [] { '\n', ';' }) + "\n"), language)
		{
		}

		public virtual IEnumerable<string> Parameters => this.BindVariables;

		protected internal void ValidateParameters(IDictionary<string, object> parameters)
		{
			// Throws for the first parameter, in Parameters order, that has no key in the
			// dictionary; extra keys are ignored.
			if (this.Parameters.Any(v => !parameters.ContainsKey(v)))
			{
				throw new MissingParameterException(this.Parameters.First(v => !parameters.ContainsKey(v)));
			}
		}

		public override IEnumerable<VariableUsage> GetRequiredVariables(WorkflowVariableCollection variableSpace)
		{
			foreach (var baseVariable in base.GetRequiredVariables(variableSpace))
			{
				yield return baseVariable;
			}

			// Follows the base usages without removing duplicates, so with the default Parameters
			// each bind variable appears twice.
			foreach (var usage in this.Parameters.Select(ToVariableUsage))
			{
				yield return usage;
			}
			yield break;
		}
	}
}
