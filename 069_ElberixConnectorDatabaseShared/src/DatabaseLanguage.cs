/*
 * Describes one SQL dialect and turns command text into provider commands. Each instance holds a
 * bind-variable prefix and flags for prefixed parameter names, positional binding and output
 * renaming. Text is first washed so string literals and comments become spaces of equal length,
 * which lets positions found in the washed copy index the original. CreateWithParameters collects
 * the inputs the text uses, rewrites positional text to ? or :pN markers, and builds one parameter
 * per name or per occurrence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elberix.Connector.Database.Shared
{
	public class DatabaseLanguage
	{
		internal readonly char BindVariablePrefixChar;
		private readonly bool includeParameterPrefixInBindVariable;
		private readonly bool isPositional;
		private readonly Regex variableFinder;
		private readonly Regex declareFinder;
		private readonly bool replaceOutput;

		/// <summary>
		/// Null leaves the provider's default timeout. CreateCommand and Session copy a set value
		/// to each command.
		/// </summary>
		public int? CommandTimeout { get; set; }
		public bool ExtendedAuthentication { get; set; }

		private DatabaseLanguage(char parameterPrefix, DatabaseType type, bool includeParameterPrefixInBindVariable, bool isPositional, bool replaceOutput, bool extendedAuthentication)
		{
			// Matches the prefix plus a word, but not when the prefix follows another prefix, so
			// "::" casts and "@@" system names are skipped. Group 1 holds the bare name.
			variableFinder = new Regex(string.Format(@"(?<!{0}){0}(\w+)", parameterPrefix), RegexOptions.Compiled);
			// Finds locally declared names: "declare @total int" gives total. Exactly one space
			// after DECLARE is expected.
			declareFinder = new Regex(string.Format(@"DECLARE {0}(\w+)", parameterPrefix), RegexOptions.IgnoreCase | RegexOptions.Compiled);
			this.includeParameterPrefixInBindVariable = includeParameterPrefixInBindVariable;
			BindVariablePrefixChar = parameterPrefix;
			this.isPositional = isPositional;
			Type = type;
			this.replaceOutput = replaceOutput;
			ExtendedAuthentication = extendedAuthentication;
		}

		public DatabaseType Type { get; private set; }

		/// <summary>
		/// The value as the connector hands it on: a database null becomes null, keeping its field type.
		/// </summary>
		public DatabaseValue ConvertValue(DatabaseValue value)
		{
			return value.Value is DBNull ? new DatabaseValue((object)null, value.FieldType) : value;
		}

		/// <summary>
		/// Only Oracle and WELTADOR messages change. For an ORA code above 20000 it returns the
		/// text after the code, and after any further colon on that line. For example, "ORA-20001:
		/// PKG: bad input\nORA-06512: ..." yields "bad input".
		/// </summary>
		public string WashErrorMessage(string message)
		{
			if (Type != DatabaseType.OracleDatabase && Type != DatabaseType.OracleDatabaseManaged && Type != DatabaseType.WELTADOR && Type != DatabaseType.WELTADOR10)
			{
				return message;
			}
			// Check if the error message thrown from the server error message
			// if it has an error message from within the code we shall extract that one and present it
			Regex regex = new Regex(@"ORA-\d{5}");
			Match match = regex.Match(message);

			if (!match.Success)
			{
				return message;
			}

			// Takes the five digits after the first ORA- match. A code of 20000 itself is returned
			// unchanged.
			string number = message.Substring(match.Index + "ORA-".Length, 5);
			const int databaseCodeLimit = 20000;
			bool isApplicationError = int.Parse(number) > databaseCodeLimit;
			if (!isApplicationError)
			{
				return message;
			}

			int length = "ORA-20000:".Length;
			int lineEnd = message.IndexOf("\n", match.Index, StringComparison.Ordinal);

			// Stops at the line break after the code, or takes the rest when there is none.
			string theMessage = lineEnd >= match.Index + length ? message.Substring(match.Index + length, lineEnd - (match.Index + length)).Trim() : message.Substring(match.Index + length).Trim();

			if (!theMessage.Contains(':'))
			{
				return theMessage.Trim();
			}

			return theMessage.Substring(theMessage.IndexOf(':') + 1).Trim();
		}

		/// <summary>
		/// Blanks literals first, so comment markers inside quotes are not read as comments; block
		/// and line comments then become spaces. Length is kept, so every index stays valid for the
		/// original text.
		/// </summary>
		private static string WashCommandText(string commandText)
		{
			return Regex.Replace(
				Regex.Replace(ClearStringLiterals(commandText), @"/\*(?>(?:(?>[^*]+)|\*(?!/))*)\*/", match => new string(' ', match.Value.Length)),
				"--.*$",
				match => new string(' ', match.Value.Length),
				RegexOptions.Multiline);
		}

		/// <summary>
		/// Pieces at odd positions between quotes are inside literals. For example, "x = 'a:b' and
		/// :c" becomes "x = '   ' and :c", so :b is no longer a variable.
		/// </summary>
		private static string ClearStringLiterals(string code)
		{
			return code.Split('\'').Select((s, i) => i % 2 == 0 ? s : new string(' ', s.Length)).Aggregate((sum, next) => string.Format("{0}{1}{2}", sum, '\'', next));
		}

		/// <summary>
		/// Drops block comments and turns each line comment, up to its line break, into a new line.
		/// String literals are matched too, so markers inside them are kept.
		/// </summary>
		internal string RemoveComments(string commandText)
		{
			return Regex.Replace(commandText, @"/\*(.*?)\*/|\--(.*?)\r?\n|'(.*?)'|", me =>
				(me.Value.StartsWith("/*") || me.Value.StartsWith("--"))
					? me.Value.StartsWith("--") ? Environment.NewLine : ""
					: me.Value, RegexOptions.Singleline);
		}

		/// <summary>
		/// Spans point at the bare names in the washed text, which line up with the original. For
		/// SQL Server and MySQL, names declared with DECLARE are left out.
		/// </summary>
		private IEnumerable<Span> GetBindVariablePositions(string code)
		{
			var clearedCode = WashCommandText(code);
			IEnumerable<string> declaredVariables = new List<string>();
			switch (Type)
			{
				case DatabaseType.MicrosoftSqlServer:
				case DatabaseType.MySql:
					declaredVariables = declareFinder.Matches(clearedCode).Cast<Match>().Select(match => match.Groups[1].Value);
					break;
			}

			return variableFinder.Matches(clearedCode).Cast<Match>()
				.Where(
					match =>
					!(match.Groups[0].Index > 0 && match.Groups[0].Value.StartsWith("@") &&
					  clearedCode[match.Groups[0].Index - 1] == '@'))
				.Where(match => !declaredVariables.Contains(match.Groups[1].Value))
				.Select(match => new Span(match.Groups[1].Index, match.Groups[1].Length));
		}

		/// <summary>
		/// Example: "a = :id or b = :id -- :x" gives only id, because the comment is blanked and
		/// duplicates are removed.
		/// </summary>
		public IEnumerable<string> GetBindVariables(string code)
		{
			return GetBindVariablePositions(code).Select(s => code.Substring(s.Start, s.Length)).Distinct();
		}

		/// <summary>
		/// Named languages keep the text and get one parameter per distinct used name. Positional
		/// ones get rewritten text and one parameter per occurrence, in text order. A used name
		/// absent from inputs fails at the dictionary lookup in GetUsedParameters.
		/// </summary>
		public ParameterizedCommand CreateWithParameters(IDbCommand command, string commandText, IDictionary<string, object> inputs)
		{
			var usedParameters = GetUsedParameters(commandText, inputs);
			if (!isPositional)
			{
				return new ParameterizedCommand
				                 	{
				                 		CommandText = commandText,
				                 		Parameters = usedParameters.Select(pair => CreateParameter(command, pair.Key, pair.Value)).ToArray()
				                 	};
			}

			string[] parameterOrder;
			var positionalCommandText = ConvertToPositionalParameters(commandText, out parameterOrder);
			// Error text lists the names, e.g. "Unable to find the variables: a, b".
			var missing = parameterOrder.Where(p => !usedParameters.ContainsKey(p)).Select(p => p).ToList();

			if (missing.Any())
			{
				throw new Exception(string.Format("Unable to find the variable{0}: {1}", missing.Count == 1 ? "" : "s",
				                                  missing.Aggregate(string.Empty,
				                                                    (result, param) =>
				                                                    result = result + (result == "" ? "" : ", ") + param)));
			}

			return new ParameterizedCommand
			                	{
			                		CommandText = positionalCommandText,
			                		Parameters = parameterOrder.Select(p => CreateParameter(command, p, usedParameters[p])).ToArray()
			                	};
		}

		public IDbCommand CreateCommand(IDbConnection connection)
		{
			var command = connection.CreateCommand();
			if (CommandTimeout.HasValue)
			{
				command.CommandTimeout = CommandTimeout.Value;
			}
			return command;
		}

		private ParameterizedCommand.ParameterWrapper CreateParameter(IDbCommand command, string name, object value)
		{
			var isOutputParameter = name.StartsWith(@"out_");
			IDbDataParameter parameter = command.CreateParameter();
			parameter.ParameterName = includeParameterPrefixInBindVariable ? BindVariablePrefixChar + name : name;
			parameter.Direction = isOutputParameter ? ParameterDirection.Output : ParameterDirection.Input;
			if (isOutputParameter)
			{
				parameter.Size = 32000;
			}
			else
			{
				parameter.Value = value;
			}

			// Only DB2 languages get explicit types: strings and chars as AnsiString, float as
			// Double, sbyte as Int16. Null and unlisted types keep the provider default.
			switch (Type)
			{
				case DatabaseType.IBMDB2iSeries:
				case DatabaseType.IBMDB2:
					if (value is string)
					{
						parameter.DbType = DbType.AnsiString;
					}
					else if (value is char)
					{
						parameter.DbType = DbType.AnsiString;
					}
					else if (value is int)
					{
						parameter.DbType = DbType.Int32;
					}
					else if (value is uint)
					{
						parameter.DbType = DbType.UInt32;
					}
					else if (value is double)
					{
						parameter.DbType = DbType.Double;
					}
					else if (value is float)
					{
						parameter.DbType = DbType.Double;
					}
					else if (value is decimal)
					{
						parameter.DbType = DbType.Decimal;
					}
					else if (value is DateTime)
					{
						parameter.DbType = DbType.DateTime;
					}
					else if (value is bool)
					{
						parameter.DbType = DbType.Boolean;
					}
					else if (value is byte[])
					{
						parameter.DbType = DbType.Binary;
					}
					else if (value is byte)
					{
						parameter.DbType = DbType.Byte;
					}
					else if (value is sbyte)
					{
						parameter.DbType = DbType.Int16;
					}
					else if (value is long)
					{
						parameter.DbType = DbType.Int64;
					}
					else if (value is ulong)
					{
						parameter.DbType = DbType.UInt64;
					}
					else if (value is short)
					{
						parameter.DbType = DbType.Int16;
					}
					else if (value is ushort)
					{
						parameter.DbType = DbType.UInt16;
					}

					break;
			}

			return new ParameterizedCommand.ParameterWrapper { DbParameter = parameter, Name = name };
		}

		/// <summary>
		/// Walks the washed text match by match and keeps the first input for each bare name,
		/// skipping SQL Server and MySQL declared names. Example: ":a + :b + :a" returns a and b.
		/// </summary>
		public IDictionary<string, object> GetUsedParameters(string commandText, IDictionary<string, object> inputs)
		{
			var clearedCommandText = WashCommandText(commandText);

			int pos = 0;

			var usedInputs = new Dictionary<string, object>();

			IEnumerable<string> declaredVariables = new List<string>();
			switch (Type)
			{
				case DatabaseType.MicrosoftSqlServer:
				case DatabaseType.MySql:
					declaredVariables = declareFinder.Matches(clearedCommandText).Cast<Match>().Select(match => match.Groups[1].Value);
					break;
			}

			while (true)
			{
				var match = variableFinder.Match(clearedCommandText, pos);
				if (!match.Success)
				{
					break;
				}
				if (!declaredVariables.Contains(match.Groups[1].Value))
				{
					string matchValue = match.Value.Substring(1);
					if (!usedInputs.ContainsKey(matchValue))
					{
                        usedInputs.Add(matchValue, inputs[matchValue]);
					}
				}
				pos = match.Index + 1;
			}

			return usedInputs;
		}

		/// <summary>
		/// Replaces each variable with ?, or with :p1, :p2 and so on for the managed Oracle
		/// provider. It returns the names in that order with repeats kept. Example: "a = :x where
		/// id = :id and b = :x" becomes "a = ? where id = ? and b = ?" with order x, id, x.
		/// </summary>
		public string ConvertToPositionalParameters(string commandText, out string[] parameterOrder)
		{
			var clearedCommandText = WashCommandText(commandText);


			string result = commandText;

			int pos = 0;
			int paramRunningNumber = 0;

			List<string> order = new List<string>();

			bool useNeumericParams = Type == DatabaseType.OracleDatabaseManaged;

			string nextRepl = useNeumericParams ? ":p" : "?";
			while (true)
			{
				var match = variableFinder.Match(clearedCommandText, pos);
				if (!match.Success)
				{
					break;
				}
				var parameterName = match.Value.Substring(1);
				order.Add(parameterName);
				var replacement = nextRepl + (useNeumericParams ? (++paramRunningNumber).ToString(System.Globalization.CultureInfo.InvariantCulture) : "");

				// Applies the same splice to the washed copy so its indices keep matching the
				// result when the replacement length differs.
				result = result.Substring(0, match.Index) + replacement + result.Substring(match.Index + match.Length);
				clearedCommandText = clearedCommandText.Substring(0, match.Index) + replacement + clearedCommandText.Substring(match.Index + match.Length);
				// Starting past the replacement's first character keeps a :pN marker from being
				// read as a new variable.
				pos = match.Index + 1;
			}
			parameterOrder = order.ToArray();
			return result;
		}

		/// <summary>
		/// Without renaming, each output variable becomes an out_&lt;name&gt; entry with an empty
		/// value and the text is unchanged. With renaming, :out_&lt;name&gt; followed by a
		/// non-alphanumeric character becomes :out_o&lt;i&gt;, using the next index not yet in the
		/// text. Replacements maps the new name to the old, and the entry is added even if the text
		/// never used the variable. Example: total and name turn :out_total into :out_o0 and
		/// :out_name into :out_o1.
		/// </summary>
		public string ReplaceOutputParameters(string commandText, IEnumerable<string> outputVariables, Dictionary<string, object> inputsAndOutputs, Dictionary<string, string> replacements)
		{
			if (!replaceOutput)
			{
				foreach (var outputVariable in outputVariables)
				{
					inputsAndOutputs.Add(@"out_" + outputVariable, string.Empty);
				}
				return commandText;
			}
			var i = 0;

			foreach (var outputVariable in outputVariables)
			{
				while (commandText.Contains(string.Format(":out_o{0}", i)))
				{
					++i;
				}

				var outputVariableName = @"out_" + outputVariable;
				var name = String.Format("out_o{0}", i);
				var search = @"(:" + outputVariableName + @")(?=[^a-zA-Z0-9])";

				if (Regex.IsMatch(commandText, search))
				{
					replacements.Add(name, outputVariableName);
					commandText = Regex.Replace(commandText, search, @":" + name);
				}
				inputsAndOutputs.Add(name, string.Empty);
				++i;
			}
			return commandText;
		}

		/// <summary>
		/// Each preset returns a new instance, so a CommandTimeout set on one does not reach
		/// another. Oracle and DB2 use ':' with unprefixed positional parameters. SQL Server and
		/// MySQL use '@' with prefixed named ones. WELTADOR uses ':' with prefixed names, output
		/// renaming and extended authentication.
		/// </summary>
		public static DatabaseLanguage PLSQL
		{
			get { return new DatabaseLanguage(':', DatabaseType.OracleDatabase, false, true, false, false); }
		}

		public static DatabaseLanguage PLSQL_OracleManaged
		{
			get { return new DatabaseLanguage(':', DatabaseType.OracleDatabaseManaged, false, true, false, false); }
		}

		public static DatabaseLanguage TSQL
		{
			get { return new DatabaseLanguage('@', DatabaseType.MicrosoftSqlServer, true, false, false, false); }
		}

		public static DatabaseLanguage DB2
		{
			get { return new DatabaseLanguage(':', DatabaseType.IBMDB2, false, true, false, false); }
		}

		public static DatabaseLanguage DB2iSeries
		{
			get { return new DatabaseLanguage(':', DatabaseType.IBMDB2iSeries, false, true, false, false); }
		}

		public static DatabaseLanguage SQL
		{
			get { return new DatabaseLanguage('@', DatabaseType.MySql, true, false, false, false); }
		}

		public static DatabaseLanguage WELTADOR
		{
			get { return new DatabaseLanguage(':', DatabaseType.WELTADOR, true, false, true, true); }
		}
		public static DatabaseLanguage WELTADOR10
		{
			get { return new DatabaseLanguage(':', DatabaseType.WELTADOR10, true, false, true, true); }
		}
		/// <summary>
		/// Any type without a preset raises ArgumentException.
		/// </summary>
		public static DatabaseLanguage GetLanguage(DatabaseType type)
		{
			switch (type)
			{
				case DatabaseType.OracleDatabase:
					return PLSQL;
				case DatabaseType.OracleDatabaseManaged:
					return PLSQL_OracleManaged;
				case DatabaseType.MicrosoftSqlServer:
					return TSQL;
				case DatabaseType.IBMDB2iSeries:
					return DB2iSeries;
				case DatabaseType.IBMDB2:
					return DB2;
				case DatabaseType.MySql:
					return SQL;
				case DatabaseType.WELTADOR:
					return WELTADOR;
				case DatabaseType.WELTADOR10:
					return WELTADOR10;
				default:
					throw new ArgumentException(string.Format("Unsupported database type '{0}'", type));
			}
		}
	}
}
