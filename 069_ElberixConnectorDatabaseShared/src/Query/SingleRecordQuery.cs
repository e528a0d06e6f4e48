/*
 * Query that returns a reader already positioned on the first row of its result. It validates
 * parameters, lets the database language rewrite the text and build parameters, then asks the
 * provider for a single row. Output fields are inferred from single-quoted strings in the text and
 * exposed as a record of string fields.
 */
namespace Elberix.Connector.Database.Shared.Query
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Xml.Linq;

	using Elberix.Connector.Shared.DesignTime;
	using Elberix.Connector.Shared.DesignTime.Model;

	public class SingleRecordQuery : Query, ISingleRecordQuery
	{
		private readonly IUIHost uiHost;

		public SingleRecordQuery(string commandText, DatabaseLanguage language, IUIHost uiHost)
			: base(commandText, language)
		{
			this.uiHost = uiHost;
		}

		public SingleRecordQuery(string commandText, DatabaseLanguage language)
			: this(commandText, language, null)
		{
		}

        /// <summary>
        /// As in the multi-row query, match.Value keeps the quotes and the UI host decides which
        /// candidates remain.
        /// </summary>
        public IEnumerable<string> Fields => QuotedStringFinder.Matches(CommandText).Cast<Match>().Select(match => match.Value)
            .Distinct().Where(v => uiHost.IsValidVariableName(v, false));

        public virtual Task<IDataReader> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters, CancellationToken cancellationToken)
		{
			this.ValidateParameters(parameters);
			IDbCommand cmd = this.DBLanguage.CreateCommand(connection);
			cmd.Transaction = transaction;
			ParameterizedCommand cmdWithParams = this.DBLanguage.CreateWithParameters(cmd, this.CommandText, parameters);
			cmd.CommandText = cmdWithParams.CommandText;
			cmd.AddParameters(cmdWithParams.Parameters.Select(p => p.DbParameter));

			// SingleRow lets the provider stop after one row. Read is called here, so callers read
			// the current row without calling Read first.
			IDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow);
			
			if (reader.Read())
			{
				return Task.FromResult(reader);
			}
			
			// With no row, the reader is released before the exception so nothing stays open.
			reader.Dispose();
			reader.Close();

			throw new Exception("No data found.");
		}

        public bool IsReversible => true;

		public override WorkflowVariable GetOutputVariable()
		{
			return new RecordWorkflowVariable
			{
				Name = "output",
				Children =
					new List<WorkflowVariable>(
						this.Fields
							.Select(s => new SimpleWorkflowVariable { Name = s, TypeName = typeof(string).FullName }).ToList()
							)
			};
		}

		public virtual string ToTaskConfiguration()
		{
            XNamespace ns = this.Namespace;
            // Produces a singleRecordQuery element that holds the text as CDATA.
            return new XElement(ns + "singleRecordQuery", new XElement(ns + "code", new XCData(this.CommandText))).ToString();
		}
	}
}
