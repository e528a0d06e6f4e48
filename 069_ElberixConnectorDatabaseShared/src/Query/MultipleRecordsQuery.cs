/*
 * Query that returns a live data reader over many rows. Execution first checks that every
 * parameter has a value. The database language then rewrites the text and builds parameters, and
 * the command runs on the caller's connection and transaction. Output columns are inferred from
 * single-quoted strings in the text and exposed as a table of string columns.
 */
namespace Elberix.Connector.Database.Shared.Query
{
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Xml.Linq;

	using Elberix.Connector.Shared.DesignTime;
	using Elberix.Connector.Shared.DesignTime.Model;

	public class MultipleRecordsQuery : Query, IMultipleRecordsQuery
	{
		private readonly IUIHost uiHost;

		public MultipleRecordsQuery(string commandText, DatabaseLanguage language, IUIHost uiHost)
			: base(commandText, language)
		{
			this.uiHost = uiHost;
		}

		public MultipleRecordsQuery(string commandText, DatabaseLanguage language)
			: this(commandText, language, null)
		{
		}

        /// <summary>
        /// Each distinct quoted string is kept only if the UI host accepts it as a variable name.
        /// match.Value keeps the quotes, so in select x as 'Total' the candidate is 'Total'.
        /// </summary>
        public IEnumerable<string> Columns
            => QuotedStringFinder.Matches(this.CommandText).Cast<Match>().Select(match => match.Value).Distinct()
                .Where(v => uiHost.IsValidVariableName(v, false));

        /// <summary>
        /// Runs synchronously and returns an already completed task; the reader stays open and
        /// belongs to the caller.
        /// </summary>
        public virtual Task<IDataReader> ExecuteAsync(IDbConnection connection, IDbTransaction transaction,
                                                        IDictionary<string, object> parameters, CancellationToken cancellationToken)
		{
            this.ValidateParameters(parameters);
            IDbCommand cmd = this.DBLanguage.CreateCommand(connection);
            cmd.Transaction = transaction;
            // The rewritten text and its parameters both come from this call and are applied to
            // the command together.
            ParameterizedCommand cmdWithParams = this.DBLanguage.CreateWithParameters(cmd, this.CommandText, parameters);
			cmd.CommandText = cmdWithParams.CommandText;
			IDbCommandExtensions.AddParameters(cmd, cmdWithParams.Parameters.Select(p => p.DbParameter));

			// do not call ToList here! Our target consumee needs to enumerate the collection live, not at the point in time where the object was created.
			return Task.FromResult(cmd.ExecuteReader());
		}

		public override WorkflowVariable GetOutputVariable()
		{
			return new TableWorkflowVariable
			{
				Name = "output",
				TypeName = "",
				Children =
					new List<WorkflowVariable>(
						Columns
							.Select(
								s => new SimpleWorkflowVariable { Name = s, TypeName = typeof(string).FullName })
							.ToList())
			};
		}

		public virtual string ToTaskConfiguration()
		{
            XNamespace ns = this.Namespace;
            // Produces a query element in this command's namespace that holds the text as CDATA.
            return new XElement(ns + "query", new XElement(ns + "code", new XCData(this.CommandText))).ToString();
		}

        public bool IsReversible => true;
	}
}
