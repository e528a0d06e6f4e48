/*
 * Query that yields one scalar: the first column of the first row, together with its field type.
 * When no row comes back, an optional default value is returned with its runtime type; otherwise
 * execution fails. The command and reader are disposed before returning, and the task
 * configuration records the default as an attribute.
 */
namespace Elberix.Connector.Database.Shared.Query
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Xml.Linq;

	using Elberix.Connector.Shared.DesignTime;
	using Elberix.Connector.Shared.DesignTime.Model;

	public class SingleValueQuery : Query, ISingleValueQuery
	{
        /// <summary>
        /// Null means no default, so an empty result throws.
        /// </summary>
        protected readonly object DefaultValueOrNull;

		public SingleValueQuery(string commandText, DatabaseLanguage language, object defaultValueOrNull)
			: base(commandText, language)
		{
            this.DefaultValueOrNull = defaultValueOrNull;
		}

		public SingleValueQuery(string commandText, DatabaseLanguage language)
			: this(commandText, language, null)
		{
		}

        public virtual Task<DatabaseValue> ExecuteAsync(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters, CancellationToken cancellationToken)
		{
			this.ValidateParameters(parameters);
			using (IDbCommand cmd = this.DBLanguage.CreateCommand(connection))
			{
                cmd.Transaction = transaction;
                ParameterizedCommand cmdWithParams = this.DBLanguage.CreateWithParameters(cmd, this.CommandText, parameters);
				cmd.CommandText = cmdWithParams.CommandText;
				cmd.AddParameters(cmdWithParams.Parameters.Select(p => p.DbParameter));
                var recordFound = false;
                
                using (var reader = cmd.ExecuteReader())
				{
                    object value = null;
                    Type recordType = null;

                    if (reader.Read())
                    {
                        // Only column 0 is read, through OracleReaderEx; any further columns and
                        // rows are ignored.
                        value = OracleReaderEx.GetDecimalSafeValue(reader, 0);
                        recordType = reader.GetFieldType(0);
                        recordFound = true;
                    }

                    reader.Close();

                    // normal SP:s
                    if (recordFound)
                    {
                        return Task.FromResult(new DatabaseValue(value, recordType));
                    }

                    // A found row wins even if its value is null; the default applies only when
                    // the reader returned no row.
                    if (DefaultValueOrNull != null)
                    {
                        // The default reports its own runtime type, e.g. a default of 0 reports
                        // System.Int32.
                        return Task.FromResult(new DatabaseValue(DefaultValueOrNull, DefaultValueOrNull.GetType()));
                    }

                    throw new Exception("No data found.");
                }
			}
		}

		public override WorkflowVariable GetOutputVariable()
		{
			return new SimpleWorkflowVariable()
			{
				Name = "output"
			};
		}

        public virtual string ToTaskConfiguration()
		{
            XNamespace ns = this.Namespace;
            var xElement = new XElement(ns + "singleValueQuery", new XElement(ns + "code", new XCData(this.CommandText)));
			if (this.DefaultValueOrNull != null)
			{
				// Stores the ToString output, e.g. a default of 0 writes defaultValue="0". Unlike
				// the elements, the attribute has no namespace.
				xElement.Add(new XAttribute("defaultValue", this.DefaultValueOrNull.ToString()));
			}
			return xElement.ToString();
		}

        public bool IsReversible => true;
	}
}
