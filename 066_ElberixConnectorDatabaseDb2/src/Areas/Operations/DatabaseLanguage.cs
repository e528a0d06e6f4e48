/*
 * Parses SQL text for colon-prefixed bind variables and turns it into a DB2 command with
 * positional parameters. WashCommandText first blanks out literals and comments, so only real
 * variables are found, while offsets still match the original text. GetUsedParameters collects the
 * distinct names with their input values. ConvertToPositionalParameters swaps each occurrence for
 * a question mark and records the name order. CreateWithParameters combines both into one
 * parameter per occurrence. Names starting with out_ become output parameters, so
 * ReplaceOutputParameters has to run first to give them an input entry.
 */
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Elberix.Connector.Database.Shared;
using System.Data;
using System.Text.RegularExpressions;

namespace Elberix.Connector.Database.Db2.Areas.Operations
{
    public class DatabaseLanguage
    {
        public int? CommandTimeout { get; set; }

        public bool ExtendedAuthentication { get; set; }

        internal static readonly char BindVariablePrefixChar = ':';

        /// <summary>
        /// Matches a colon that is not preceded by another colon and is followed by word
        /// characters; group 1 is the name. In "a::int" neither colon matches, so casts are not
        /// read as variables.
        /// </summary>
        private static readonly Regex variableFinder = new Regex($@"(?<!{BindVariablePrefixChar}){BindVariablePrefixChar}(\w+)", RegexOptions.Compiled);
        private static readonly Regex declareFinder = new Regex($@"DECLARE {BindVariablePrefixChar}(\w+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// These fixed flags choose the positional path in CreateWithParameters and keep the colon
        /// out of parameter names.
        /// </summary>
        private static readonly bool includeParameterPrefixInBindVariable = false;
        private static readonly bool isPositional = true;

        private readonly bool replaceOutput;
        private DatabaseLanguage(char parameterPrefix, DatabaseType type, bool includeParameterPrefixInBindVariable, bool isPositional, bool replaceOutput, bool extendedAuthentication)
        {
            this.replaceOutput = replaceOutput;
            ExtendedAuthentication = extendedAuthentication;
        }

        private static string WashCommandText(string commandText)
        {
            // Literals, block comments and line comments are found in one left-to-right pass, so
            // a quote inside a comment or a comment marker inside a literal is not misread. Each
            // is replaced character for character rather than removed, keeping every later offset
            // valid; a line comment stops at its line end.
            return Regex.Replace(
                                   commandText,
                                   @"'[^']*(?:'|\z)|/\*(?>(?:(?>[^*]+)|\*(?!/))*)\*/|--.*",
                                   (match) =>
                                   {
                                       // Example: the literal 'a:b' becomes five spaces, so :b is
                                       // not taken for a bind variable.
                                       return new string(' ', match.Value.Length);
                                   }
                                  );
        }

        internal static string RemoveComments(string commandText)
        {
            return Regex.Replace(
                commandText,
                @"/\*(.*?)\*/|\--(.*?)\r?\n|'(.*?)'|",
                m =>
                {
                    //We want to keep string literals while removing comments
                    if (m.Value.StartsWith("/*")
                     || m.Value.StartsWith("--"))
                    {
                        //When removing a comment, make sure we keep the line breaks so as to not destroy line-comments
                        return m.Value.StartsWith("--") ? Environment.NewLine : "";
                    }
                    else
                    {
                        return m.Value;
                    }
                },
                RegexOptions.Singleline
            );
        }

        /// <summary>
        /// Each span covers the name only, without the colon. It indexes into the original text
        /// because washing keeps lengths.
        /// </summary>
        private static IEnumerable<Span> GetBindVariablePositions(string code)
        {
            var clearedCode = WashCommandText(code);

            var matches   = variableFinder.Matches(clearedCode).Cast<Match>();
            var declares  = new List<string>();

            return matches.Where(
                                 match => match.Groups[0].Index <= 0
                                          || !match.Groups[0].Value.StartsWith("@")
                                          || clearedCode[match.Groups[0].Index - 1] != '@'
                                )
                          .Where(
                                 match => !declares.Contains(match.Groups[1].Value)
                                )
                          .Select(
                                  match => new Span(match.Groups[1].Index, match.Groups[1].Length)
                                 );
        }

        /// <summary>
        /// Example: "select :a, :b from t where c = :a" gives a and b, each once.
        /// </summary>
        public static IEnumerable<string> GetBindVariables(string code)
        {
            return GetBindVariablePositions(code).Select(s => code.Substring(s.Start, s.Length))
                                                 .Distinct();
        }

        /// <summary>
        /// Builds positional SQL plus one parameter per occurrence, in text order. Example: "x = :a
        /// or y = :a and z = :b" becomes "x = ? or y = ? and z = ?" with parameters a, a, b, and
        /// both a entries carry the same input value.
        /// </summary>
        public static ParameterizedCommand CreateWithParameters(IDbCommand command, string commandText, IDictionary<string, object> inputs)
        {
            var usedParameters = GetUsedParameters(commandText, inputs);

            if (isPositional)
            {
                var positionalText = ConvertToPositionalParameters(commandText, out var parameterNameOrder);

                var notFound = parameterNameOrder.Where(p => !usedParameters.ContainsKey(p))
                                                 .Select(p => p)
                                                 .ToList();

                if (notFound.Any())
                {
                    // Lists every missing name, e.g. "Unable to find the variables: a, b".
                    throw new Exception($"Unable to find the variable{(notFound.Count == 1 ? "" : "s")}: " + notFound.Aggregate(string.Empty, (result, param) => result += (result == "" ? "" : ", ") + param));
                }

                return new ParameterizedCommand
                {
                    CommandText = positionalText,
                    Parameters = parameterNameOrder.Select(p => CreateParameter(command, p, usedParameters[p]))
                                                   .ToArray()
                };
            }
            else
            {
                return new ParameterizedCommand
                {
                    CommandText = commandText,
                    Parameters = usedParameters
                                .Select(pair => CreateParameter(command, pair.Key, pair.Value))
                                .ToArray()
                };
            }
        }

        /// <summary>
        /// The timeout is copied only when one was set; otherwise the provider default stays.
        /// </summary>
        public IDbCommand CreateCommand(IDbConnection connection)
        {
            var     newCommand          = connection.CreateCommand();
            if (CommandTimeout.HasValue)
                newCommand.CommandTimeout = CommandTimeout.Value;
            return newCommand;
        }

        /// <summary>
        /// Names beginning with out_ become output parameters with a size of 32000 and no value, so
        /// their input value is ignored. All other names are inputs that carry their value. The
        /// stored name has no colon.
        /// </summary>
        private static ParameterizedCommand.ParameterWrapper CreateParameter(IDbCommand command, string name, object value)
        {
            var      isOutput    = name.StartsWith("out_");
            var dbDataParameter = command.CreateParameter();

            dbDataParameter.ParameterName = includeParameterPrefixInBindVariable ? $"{BindVariablePrefixChar}{name}" : name;
            dbDataParameter.Direction     = isOutput ? ParameterDirection.Output : ParameterDirection.Input;

            if (isOutput)
            {
                dbDataParameter.Size = 32000;
            }
            else
            {
                dbDataParameter.Value = value;
            }

            return new ParameterizedCommand.ParameterWrapper
            {
                DbParameter = dbDataParameter,
                Name        = name
            };
        }



        /// <summary>
        /// Maps each distinct name, without its colon, to its input value. The indexer on inputs
        /// means a referenced name with no entry raises an exception here.
        /// </summary>
        public static IDictionary<string, object> GetUsedParameters(string commandText, IDictionary<string, object> inputs)
        {
            var washedCommandText = WashCommandText(commandText);

            var searchStart = 0;

            var usedParameters = new Dictionary<string, object>();

            var declares = new List<string>();
            

            while (true)
            {
                var match = variableFinder.Match(washedCommandText, searchStart);

                if (!match.Success)
                {
                    break;
                }

                if (declares.Contains(match.Groups[1].Value))
                {
                    searchStart = match.Index + 1;
                }
                else
                {
                    var parameterName = match.Value.Substring(1);

                    if (!usedParameters.ContainsKey(parameterName))
                        usedParameters.Add(parameterName, inputs[parameterName]);

                    // Restarting one past the colon is enough, because the rest of the name cannot
                    // start a new match.
                    searchStart = match.Index + 1;
                }
            }

            return usedParameters;
        }

        /// <summary>
        /// Example: "select :id from t where n = ':x'" returns "select ? from t where n = ':x'"
        /// with order [id], because the literal was blanked in the washed copy.
        /// </summary>
        public static string ConvertToPositionalParameters(string commandText, out string[] parameterOrder)
        {
            var washedCommandText = WashCommandText(commandText);

            var searchStart         = 0;
            var newCommandText      = commandText;
            var parameterNameOrder  = new List<string>();

            // Placeholder for positional parameters
            var replacement = "?";

            while (true)
            {
                var match     = variableFinder.Match(washedCommandText, searchStart);

                if (!match.Success)
                {
                    break;
                }

                var parameterName = match.Value.Substring(1);
                parameterNameOrder.Add(parameterName);

                // Both copies get the same edit, so the washed text's offsets keep lining up with
                // the shortened command text for the next match.
                newCommandText     = newCommandText.Substring(0, match.Index) + replacement + newCommandText.Substring(match.Index + match.Length);
                washedCommandText  = washedCommandText.Substring(0, match.Index) + replacement + washedCommandText.Substring(match.Index + match.Length);
                searchStart        = match.Index + 1;
            }

            parameterOrder = parameterNameOrder.ToArray();

            return newCommandText;
        }

        /// <summary>
        /// Adds an out_ entry with an empty string for each output name, so GetUsedParameters finds
        /// an input for every out_ variable. The text is returned unchanged. Dictionary.Add throws
        /// if that out_ key is already present.
        /// </summary>
        public static string ReplaceOutputParameters(string commandText, IEnumerable<string> outputVariables, Dictionary<string, object> inputsAndOutputs, Dictionary<string, string> replacements)
        {
            foreach (var outputVariable in outputVariables)
            {
                inputsAndOutputs.Add("out_" + outputVariable, string.Empty);
            }

            return commandText;
        }

        /// <summary>
        /// Start and length of a variable name within the original command text.
        /// </summary>
        internal class Span
        {
            public Span(int start, int length)
            {
                Start = start;
                Length = length;
            }

            public int Start { get; private set; }
            public int Length { get; private set; }
        }
    }
}
