/*
 * Compares a workflow's variables with a template and yields a readable message for each mismatch.
 * Each template variable is looked up by name, and a missing one is reported. A variable whose
 * kind (simple, record or table) differs from the template's is reported once. Members of complex
 * variables are checked recursively under dotted paths such as "order.total". Messages are
 * produced lazily, so nothing is checked until the sequence is enumerated.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Extensions
{
	public static class WorkflowVariableCollectionExtensions
	{
		/// <summary>
		/// A null template yields no messages. When several workflow variables share a name,
		/// FirstOrDefault compares only the first one.
		/// </summary>
		public static IEnumerable<string> TemplateMismatchErrors(this WorkflowVariableCollection variableCollection, WorkflowVariableCollection templateCollection)
		{
			if (templateCollection != null)
			{
				foreach (WorkflowVariable templateVariable in templateCollection)
				{
					WorkflowVariable workflowVariable = variableCollection.FirstOrDefault(v => v.Name == templateVariable.Name);

					// An empty parent name marks a top-level variable, so its path is just its own
					// name.
					foreach (string str in ValidateTemplateVariable(templateVariable, workflowVariable, string.Empty))
					{
						yield return str;
					}
				}
			}
		}

		private static IEnumerable<string> ValidateTemplateVariable(WorkflowVariable templateVariable, WorkflowVariable workflowVariable, string parentVariableName)
		{
			var templateVariableName = VariableName(templateVariable, parentVariableName);

			// A null workflow variable means nothing matched by name or key. Only the "not found"
			// message is produced, and no kind checks follow.
			if (workflowVariable == null)
			{
				yield return "Unable to find template variable '" + templateVariableName + "'.";
			}
			else
			{
				// All three kind checks run, but each yields messages only when the template
				// variable is of that kind.
				foreach (var validationMessage in ValidateTemplateVariable<SimpleVariable>(templateVariable, workflowVariable, parentVariableName))
				{
					yield return validationMessage;
				}

				foreach (var validationMessage in ValidateTemplateVariable<RecordVariable>(templateVariable, workflowVariable, parentVariableName))
				{
					yield return validationMessage;
				}

				foreach (var validationMessage in ValidateTemplateVariable<TableVariable>(templateVariable, workflowVariable, parentVariableName))
				{
					yield return validationMessage;
				}
			}
		}

		private static IEnumerable<string> ValidateTemplateVariable<T>(
			WorkflowVariable templateVariable,
			WorkflowVariable workflowVariable, string parentVariableName) where T : WorkflowVariable
		{
			var variableName = VariableName(templateVariable, parentVariableName);

			// Example: a template RecordVariable "order" matched against a SimpleVariable yields
			// "Variable 'order' should be RecordVariable.".
			if (templateVariable is T)
			{
				if (!(workflowVariable is T))
				{
					var message = new string[]{
						"Variable '", variableName, 
						"' should be ", typeof(T).Name, "." };

					yield return string.Concat(message);

					// Stops here, so members are never compared once the kinds already differ.
					yield break;
				}

				// Recurses into each template member, passing this variable's path as the parent
				// name so that nested messages show the full dotted path.
				if (templateVariable is ComplexVariable templateVariableAsComplex)
				{
					foreach(var templateMember in templateVariableAsComplex.Members)
					{
						var workflowVariableAsComplex = workflowVariable as ComplexVariable;

						// With no matching key, FirstOrDefault returns the default pair. Its null
						// Value makes the recursive call report the member as not found.
						var workflowMember = workflowVariableAsComplex?.Members
							.FirstOrDefault(m => m.Key == templateMember.Key).Value;

						foreach(var item in ValidateTemplateVariable(templateMember.Value, workflowMember, variableName))
						{
							yield return item;
						}
					}
				}
			}
		}

		/// <summary>
		/// Example: parent "" and name "order" give "order"; parent "order" and name "total" give
		/// "order.total". A null name at the top level becomes an empty string.
		/// </summary>
		private static string VariableName(WorkflowVariable templateVariable, string parentVariableName)
		{
			return parentVariableName == string.Empty
				? templateVariable.Name ?? ""
				: parentVariableName + "." + templateVariable.Name;
		}

	}
}
