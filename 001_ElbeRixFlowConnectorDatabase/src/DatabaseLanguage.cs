/*
 * Maps each database type to a bind-variable dialect and binds a dictionary of values to the
 * variables a command text uses. GetBindVariables collects names through the regular expressions
 * of a DatabaseLanguageFinder built for the prefix. AddParameters turns the names found in the
 * dictionary into command parameters, spelled with or without the prefix.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// One SQL dialect: the prefix of its bind variables and whether a parameter's name carries it.
    /// </summary>
    public class DatabaseLanguage
    {
        private readonly DatabaseLanguageFinder finder;
        private readonly bool includePrefixInParameterName;

        private DatabaseLanguage(char bindVariablePrefix, bool includePrefixInParameterName)
        {
            BindVariablePrefixChar = bindVariablePrefix;
            this.includePrefixInParameterName = includePrefixInParameterName;
            finder = new DatabaseLanguageFinder(bindVariablePrefix);
        }

        public char BindVariablePrefixChar { get; }

        /// <summary>
        /// Each of these properties builds a new instance on every read; several share the same
        /// settings and differ only in name.
        /// </summary>
        public static DatabaseLanguage PLSQL => new DatabaseLanguage(':', false);
        public static DatabaseLanguage PLSQL_OracleManaged => new DatabaseLanguage(':', false);
        public static DatabaseLanguage TSQL => new DatabaseLanguage('@', true);
        public static DatabaseLanguage DB2iSeries => new DatabaseLanguage(':', false);
        public static DatabaseLanguage WELTADOR => new DatabaseLanguage(':', false);
        public static DatabaseLanguage WELTADOR10 => new DatabaseLanguage(':', false);

        public static DatabaseLanguage GetLanguage(DatabaseType type)
        {
            switch (type)
            {
                case DatabaseType.MicrosoftSqlServer:
                case DatabaseType.Postgres:
                    // Postgres shares the T-SQL dialect, so its parameters are named with an @
                    // prefix.
                    return TSQL;
                case DatabaseType.OracleDatabaseOleDb:
                    return PLSQL;
                case DatabaseType.IBMDB2i:
                    return DB2iSeries;
                case DatabaseType.WELTADORApplications:
                case DatabaseType.WELTADORCloud:
                    return WELTADOR;
                case DatabaseType.WELTADORApplications10:
                    return WELTADOR10;
                default:
                    // Every type not listed, including OracleDatabaseManaged and OracleFlow, gets
                    // the managed Oracle dialect with the colon prefix.
                    return PLSQL_OracleManaged;
            }
        }

        /// <summary>
        /// The names of the bind variables the command text uses, less those it declares itself.
        /// </summary>
        public IList<string> GetBindVariables(string commandText)
        {
            // Names caught by the declare pattern are removed, so a variable that the text
            // declares itself is not bound from outside. The result keeps the order in which names
            // are first seen and drops duplicates.
            var declared = new HashSet<string>(finder.DeclareFinder.Matches(commandText).Cast<Match>().Select(m => m.Groups["name"].Value));
            return finder.VariableFinder.Matches(commandText).Cast<Match>().Select(m => m.Groups["name"].Value)
                .Where(name => !declared.Contains(name)).Distinct().ToList();
        }

        /// <summary>
        /// Binds each value whose name the command text uses as a bind variable.
        /// </summary>
        public void AddParameters(IDbCommand command, IDictionary<string, object> values)
        {
            if (values == null)
            {
                return;
            }
            // ContainsKey uses the dictionary's own comparer. A variable with no entry in values
            // stays unbound, and an entry the text never uses is ignored.
            foreach (var name in GetBindVariables(command.CommandText).Where(values.ContainsKey))
            {
                var parameter = command.CreateParameter();
                // For example, name id becomes @id under T-SQL and stays id under the colon
                // dialects.
                parameter.ParameterName = includePrefixInParameterName ? BindVariablePrefixChar + name : name;
                // A null entry becomes DBNull.Value, so it is sent as a database NULL.
                parameter.Value = values[name] ?? System.DBNull.Value;
                command.Parameters.Add(parameter);
            }
        }
    }
}
