/*
 * Base for the connector's database commands. It holds the command text and the database language
 * chosen at construction, and reports one simple variable usage per bind variable. Subclasses
 * decide the shape of the output variable.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elberix.Connector.Database.Shared
{
    using Elberix.Connector.Shared.DesignTime;
    using Elberix.Connector.Shared.DesignTime.Model;

    public abstract partial class Command
    {
        /// <summary>
        /// Matches a single-quoted run of at least one non-quote character. ExplicitCapture drops
        /// the group, so callers read match.Value with the quotes included, e.g. 'Total'.
        /// </summary>
        protected static readonly Regex QuotedStringFinder = new Regex(@"'([^']+)'", RegexOptions.Compiled | RegexOptions.ExplicitCapture);
        protected static readonly Regex PlsqlQuotedStringFinder = new Regex(@"q'<([^<]+)>'", RegexOptions.Compiled | RegexOptions.ExplicitCapture);

        protected Command(string commandText, DatabaseLanguage language)
        {
            CommandText = commandText;
            this.DBLanguage = language;
        }

        public string CommandText { get; }

        protected DatabaseLanguage DBLanguage { get; }

        public virtual IEnumerable<VariableUsage> GetRequiredVariables(WorkflowVariableCollection variableSpace)
        {
            return this.BindVariables.Select(ToVariableUsage);
        }

        public static VariableUsage ToVariableUsage(string name)
        {
            return new VariableUsage(VariableType.Simple, new[] { name });
        }

        public abstract WorkflowVariable GetOutputVariable();
    }
}
