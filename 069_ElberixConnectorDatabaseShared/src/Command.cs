/*
 * Base for database commands. It keeps the command text and the DatabaseLanguage that reads it,
 * and gets bind variables from the current text through that language. It also lists the workflow
 * variables the text needs: flow variables are written as {name}, a double underscore stands for a
 * path separator, and the user id is always added. Subclasses supply the output variable.
 */
using Elberix.Connector.Shared.DesignTime.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Elberix.Connector.Database.Shared
{
	public abstract class Command
	{
		protected readonly DatabaseLanguage DBLanguage;
		private readonly Regex flowVariableRegex = new Regex(@"(?:\{)(?<variableName>[a-zA-Z_][_a-zA-Z0-9]*)(?:\})");

        protected static readonly Regex QuotedStringFinder = new Regex("(?<=\")[a-zA-Z0-9_]+(?=\")");

		protected Command(string commandText, DatabaseLanguage language)
		{
			DBLanguage = language;
			CommandText = commandText;
		}

        protected System.Xml.Linq.XNamespace Namespace
        {
            get
            {
                return "http://elberix.example/connector/database/1.0";
            }
        }
		public string CommandText { get; set; }

		protected IEnumerable<string> BindVariables
		{
			get
			{
			    // Recomputed on every read, so it follows any later change to CommandText.
			    return DBLanguage.GetBindVariables(CommandText);
			}
		}

        public abstract WorkflowVariable GetOutputVariable();


        /// <summary>
        /// Yields lazily, one usage per match with duplicates kept. For example, {order__id}
        /// becomes the runtime path order.id.
        /// </summary>
        public virtual IEnumerable<VariableUsage> GetRequiredVariables(WorkflowVariableCollection variableSpace)
        {
          
            //  Find all the words in the CommandText that are surrounded by curly brackets
            foreach (var variableUsage in flowVariableRegex.Matches(this.CommandText).Cast<Match>().Select(match => new {match, variableName = match.Groups["variableName"].Value}).Select(c => VariableUsage.Parse(c.variableName.Replace("__", "."), VariableType.Runtime)))
                yield return variableUsage;

            // Add the user id variable
            yield return VariableUsage.Simple("userId");
        }

		/// <summary>
		/// Example: "a__b" becomes a runtime usage with parts a and b. Text without a double
		/// underscore stays a simple usage.
		/// </summary>
		protected static VariableUsage ToVariableUsage(string variableUse)
		{
            if (!variableUse.Contains("__"))
            {
                return VariableUsage.Simple(variableUse);
			}
            var regex = new Regex(Regex.Escape("__"));
            var input = regex.Replace(variableUse, ".");
            return new VariableUsage(VariableType.Runtime, input.Split('.'));
		}
	}
}
