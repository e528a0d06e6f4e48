/*
 * Checks a workflow's variables against a template and lazily yields a readable message for each
 * mismatch. Each template variable is looked up by name and reported if absent, then type-checked
 * against three variable kinds. Complex template variables recurse into their members by key,
 * building dotted names such as "Order.Id". Workflow variables that the template lacks produce no
 * error.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Extensions
{
	public static class WorkflowVariableCollectionExtensions
	{
		/// <summary>
		/// A null template yields no errors, and nothing runs until the result is enumerated.
		/// </summary>
		public static IEnumerable<string> TemplateMismatchErrors(this WorkflowVariableCollection variableCollection,
			WorkflowVariableCollection templateCollection)
		{
			if (templateCollection != null)
			{
				foreach (var templateVariable in templateCollection)
				{
					// If several workflow variables share a name, only the first is compared.
					var workflowVariable = variableCollection.FirstOrDefault(v => v.Name == templateVariable.Name);
					foreach (var error in ValidateTemplateVariable(templateVariable, workflowVariable, string.Empty))
						yield return error;
				}
			}
		}

		static IEnumerable<string> ValidateTemplateVariable(
			WorkflowVariable templateVariable,
			WorkflowVariable workflowVariable,
			string parentVariableName)
		{
			var variableName = VariableName(templateVariable, parentVariableName);

			// A missing variable yields one error and skips the type checks, so its members are
			// not reported separately.
			if (workflowVariable == null)
			{
				yield return string.Format("Unable to find template variable '{0}'.", variableName);
				yield break;
			}

			foreach (var error in ValidateTemplateVariable<SimpleVariable>(templateVariable, workflowVariable, parentVariableName))
				yield return error;

			foreach (var error in ValidateTemplateVariable<RecordVariable>(templateVariable, workflowVariable, parentVariableName))
				yield return error;

			foreach (var error in ValidateTemplateVariable<TableVariable>(templateVariable, workflowVariable, parentVariableName))
				yield return error;
		}

		static IEnumerable<string> ValidateTemplateVariable<T>(
			WorkflowVariable templateVariable,
			WorkflowVariable workflowVariable,
			string parentVariableName)
			where T : WorkflowVariable
		{
			var variableName = VariableName(templateVariable, parentVariableName);

			// Each generic call acts only when the template is of kind T, and a kind mismatch
			// stops before any member checks.
			if (templateVariable is T)
			{
				if (!(workflowVariable is T))
				{
					yield return string.Format("Variable '{0}' should be {1}.", variableName, typeof(T).Name);
					yield break;
				}

				// Record fields
				var templateRecord = templateVariable as ComplexVariable;
				if (templateRecord != null)
					foreach (var templateMember in templateRecord.Members)
					{
						// A key absent from the workflow gives a default pair whose Value is null,
						// which the recursive call reports as missing.
						var workflowMember = workflowVariable is ComplexVariable
							? (workflowVariable as ComplexVariable).Members
								.FirstOrDefault(m => m.Key == templateMember.Key).Value
							: null;

						foreach (var error in ValidateTemplateVariable(templateMember.Value, workflowMember, variableName))
							yield return error;
					}
			}
		}

		private static string VariableName(WorkflowVariable templateVariable, string parentVariableName)
		{
			// Top-level names pass an empty parent, giving "Id", while parent "Order" gives
			// "Order.Id".
			return parentVariableName == string.Empty
				? string.Format("{0}", templateVariable.Name)
				: string.Format("{0}.{1}", parentVariableName, templateVariable.Name);
		}
	}
}
