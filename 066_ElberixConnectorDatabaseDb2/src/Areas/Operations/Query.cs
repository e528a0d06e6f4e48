/*
 * Base for reading queries: it normalizes the text on construction and checks that every bind
 * variable has an input.
 */
using System.Data.Common;

namespace Elberix.Connector.Database.Db2.Areas.Operations
{
    internal abstract class Query : Command
    {
        /// <summary>
        /// Trailing newline and semicolon characters are trimmed, e.g. "select 1;\n" becomes
        /// "select 1". Then one \n is appended so that a final line comment ends in a break.
        /// </summary>
        protected Query(string commandText) : base(DatabaseLanguage.RemoveComments(commandText.TrimEnd(new char[2] { '\n', ';' }) + "\n"))
        {
        }

        public virtual IEnumerable<string> Parameters => BindVariables;

        protected internal void ValidateParameters(
          IDictionary<string, object> parameters)
        {
            if (Parameters.Any(v => !parameters.ContainsKey(v)))
                throw new Exception("The parameter '" + Parameters.First(v => !parameters.ContainsKey(v)) + "' is missing from the input");
        }
    }
}
