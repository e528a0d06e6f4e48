/*
 * Validates SQL and rewrites its column aliases on top of a SQL parser, with hooks for
 * database-specific subclasses. Before parsing, {name} flow variables can be replaced by generated
 * x-prefixed GUID names, and subclasses can swap chosen words for entries from AcceptedTokens.
 * Both kinds of substitute are put on valuesToIgnoreValidationErrorsOn so the parser's token-error
 * handler lets them through. ValidateSql parses the first statement and collects field, vendor,
 * table-token or syntax errors; GenerateAliases gives each select field a quoted unique alias,
 * rebuilds the SQL and prints it through AsPrettyText, which restores the flow variables. The
 * parser, the flow-variable map and the ignore list are instance state shared by all these calls,
 * and the ignore list is cleared at the end of ValidateSql and AsPrettyText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using gudusoft.gsqlparser;
using Elberix.Connector.Shared.DesignTime;

namespace Elberix.Connector.UI.Database.Validation
{
    internal class DatabaseCommandSqlUtils : IDatabaseCommandSqlUtils
    {
        /// <summary>
        /// Reused by every call; each method overwrites its SqlText before parsing.
        /// </summary>
        private readonly TGSqlParser parser;
        private readonly IUIHost uiHost;

        /// <summary>
        /// Maps each flow variable as written, braces included, to its generated name; it only
        /// grows, so a variable keeps one name for the life of the instance and later calls can
        /// restore it.
        /// </summary>
        private readonly Dictionary<string, string> validationHack = new Dictionary<string, string>();

        /// <summary>
        /// Matches a brace-wrapped identifier such as {orderId}: a letter or underscore, then
        /// letters, digits or underscores; {1x} and { a } do not match.
        /// </summary>
        private readonly Regex flowVariableRegex = new Regex(@"(?:\{)(?<variableName>[a-zA-Z_][_a-zA-Z0-9]*)(?:\})");

        /// <summary>
        /// Helo method for our flow variable hack to handle flow variable injection through regex.
        /// </summary>
        private string ReplaceFlowVariablesWithGuids(Match match)
        {
            // match.Value includes the braces, so the key is '{orderId}', not 'orderId'.
            string flowVariable = match.Value;
            if (!validationHack.ContainsKey(flowVariable))
            {
                // The 'N' format gives 32 hex digits without dashes, and the leading x keeps the
                // name from starting with a digit, so the parser reads it as an identifier.
                validationHack.Add(flowVariable, $"x{System.Guid.NewGuid():N}");
            }

            return validationHack[flowVariable];
        }


        /// <summary>
        /// Pool of substitute words: ForceParserToAcceptToken takes them from the front and removes
        /// each one it uses, so one instance can substitute at most as many words as the list
        /// holds, and later words are left in place.
        /// </summary>
        public List<string> AcceptedTokens { get; } = new List<string>
        {
            "BzU0cSr6EK2QZHeksR4jA", // Only a-z and 0-9 allowed in a valid column/var identifier in azure.

            "zqVABDPEK0y1M4xlFm8qw", "qa2U9VRZ00SE1ZcKGzdRYA", "rgEjOTxIAEC46VJnptN6g", "IyPmXy8DuECqJNJoiZEMIQ",
            "BAcBTuqOTkyUblRO9GPaw", "YdS8Oi9LP0KP7ACOfapbow", "FfFAy2841kWsJzkZTJCQmw", "SxsnIDoUQ0Ke3h6NPfPw3A",
            "d3ag0SQVME6LqRtS5gkoVA", "cLmF0pRmUkacfQXy5YXosQ", "yFsQsZQdpEyNHjLROIuyQ", "RQxjHRRV0pzm6eAyZVQ",
            "JMjtZQF6OER1BjskbSNPg", "FlaioA8ZkCDzvd1cjzRzw", "nUGlPEdgn0aSaPJEcitCKA", "OQwzDK6NsESZqAYnVGcbSg",
            "nj6LyP60AEygvQ2ZcJUBQ", "OzlzYinBUUyjdEhwF3C1g", "mAjGQrZFU2vInD5u14l6A"
        };

        /// <summary>
        /// Extra words the token-error handler accepts during the current call, filled with
        /// generated flow-variable names and used substitute words.
        /// </summary>
        protected List<string> valuesToIgnoreValidationErrorsOn = new List<string>();

        public DatabaseCommandSqlUtils(TGSqlParser parser, IUIHost uiHost)
        {
            this.parser = parser;
            this.uiHost = uiHost;
            valuesToIgnoreValidationErrorsOn = new List<string>();

            // Registered once per instance; setting ignore to 1 when the token text is a known
            // substitute makes the parser accept a token it would otherwise report.
            this.parser.OnParserTokenError += (sender, tokentext, tokencode, error, ref ignore) =>
            {
                if (AcceptedTokens.Contains(tokentext) || valuesToIgnoreValidationErrorsOn.Contains(tokentext))
                {
                    ignore = 1;
                }
            };
        }

        /// <summary>
        /// Checks only the first statement. handleFlowVariables must be true when the SQL contains
        /// {name} variables, or they reach the parser with their braces.
        /// </summary>
        public IEnumerable<DataBaseCommandSqlValidationError> ValidateSql(string sqlToValidate, bool checkAliases,
            bool handleFlowVariables = false)
        {
            if (handleFlowVariables)
            {
                // e.g. 'WHERE id = {orderId}' becomes 'WHERE id = x<32 hex digits>'.
                sqlToValidate = flowVariableRegex.Replace(sqlToValidate, ReplaceFlowVariablesWithGuids);
                // Adds every name this instance has ever generated, not just those in this text.
                this.valuesToIgnoreValidationErrorsOn.AddRange(validationHack.Values);
            }

            // Runs after flow-variable replacement, so subclasses see generated names rather than
            // braces.
            sqlToValidate = this.ForceParserToAcceptTokens(sqlToValidate);

            this.parser.SqlText.Text = sqlToValidate;
            var validationErrors = new List<DataBaseCommandSqlValidationError>();
            // Attached before Parse because table tokens are reported while parsing.
            parser.OnTableToken +=
                (object sender, TSourceToken token, TCustomSqlStatement psqlstatement) =>
                    validationErrors.AddRange(CheckForErrorsOnTableToken(token));

            // A result of zero means the parse succeeded.
            if (parser.Parse() == 0)
            {
                if (parser.SqlStatements.Count() != 0)
                {
                    // Only the first statement goes through the field and vendor checks.
                    var sqlStatement = parser.SqlStatements.get_Statements(0);

                    validationErrors.AddRange(this.ValidateFields(checkAliases, sqlStatement));
                    validationErrors.AddRange(this.AdditionalVendorSpecificValidation(sqlStatement));
                }
            }
            else
            {
                // Syntax errors without a hint are dropped; each kept one gets the parser's whole
                // error text, XPosition as line, YPosition as column and -1 as offset.
                var syntaxErrors = parser.SyntaxErrors.Where(x => !string.IsNullOrEmpty(x.Hint)).ToList();
                if (syntaxErrors.Any())
                {
                    validationErrors.AddRange(syntaxErrors
                        .Select(error => new DataBaseCommandSqlValidationError(error.XPosition,
                            error.YPosition, -1, parser.ErrorMessages, error.Token,
                            SqlValidationErrorType.SyntaxError)).ToList());
                }
            }

            // Clearing here stops this call's substitutes from being accepted in the next one; the
            // flow-variable map is kept.
            valuesToIgnoreValidationErrorsOn.Clear();

            return validationErrors;
        }

        /// <summary>
        /// Hook for subclasses; the base adds nothing.
        /// </summary>
        protected virtual IEnumerable<DataBaseCommandSqlValidationError>
            AdditionalVendorSpecificValidation(TCustomSqlStatement sqlStatement)
        {
            yield break;
        }

        /// <summary>
        /// Runs lazily, calling the host as the result is enumerated. With checkAliases set, a
        /// field without alias yields AliasMissing, plus ReservedKeywordUsed if its name fails
        /// IsValidVariableName. A field with an alias is checked only by that alias. With
        /// checkAliases false nothing is yielded.
        /// </summary>
        protected virtual IEnumerable<DataBaseCommandSqlValidationError> ValidateFields(bool checkAliases,
            TCustomSqlStatement sqlStatement)
        {
            for (int i = 0; i < sqlStatement.Fields.Count(); i++)
            {
                if (checkAliases)
                {
                    var field = sqlStatement.Fields.get_Fields(i);
                    if (string.IsNullOrWhiteSpace(field.FieldAlias))
                    {
                        yield return new DataBaseCommandSqlValidationError(field.StartToken.XPosition,
                            field.StartToken.YPosition, field.StartToken.Offset, "Missing alias on: " + field.FieldName,
                            field.FieldName, SqlValidationErrorType.AliasMissing);

                        if (!uiHost.IsValidVariableName(field.FieldName, false))
                        {
                            yield return new DataBaseCommandSqlValidationError(field.EndToken.XPosition,
                                field.EndToken.YPosition, field.EndToken.Offset,
                                "The name is reserved for the field name: " + field.FieldName, field.FieldName,
                                SqlValidationErrorType.ReservedKeywordUsed);
                        }

                        continue;
                    }

                    // e.g. the alias "Total" becomes Total before the host check.
                    var alias = field.FieldAlias.Trim(new[] {'"'});
                    alias = alias.Replace(@"\", string.Empty);
                    if (!uiHost.IsValidVariableName(alias, false))
                    {
                        yield return new DataBaseCommandSqlValidationError(field.EndToken.XPosition,
                            field.EndToken.YPosition, field.EndToken.Offset,
                            "The name is reserved for the alias: " + alias, alias,
                            SqlValidationErrorType.ReservedKeywordUsed);
                    }
                }
            }
        }

        /// <summary>
        /// Method used to set aliases for fields in a SQL string
        /// </summary>
        /// <param name="sqlToValidate">The SQL to validate.</param>
        /// <param name="handleFlowVariables">if set to <c>true</c> [handle flow variables].</param>
        /// <returns></returns>
        public string GenerateAliases(string sqlToValidate, bool handleFlowVariables = false)
        {
            // Flow variables are swapped first so the parser can read the text; AsPrettyText puts
            // them back.
            if (handleFlowVariables)
            {
                sqlToValidate = flowVariableRegex.Replace(sqlToValidate, ReplaceFlowVariablesWithGuids);
                valuesToIgnoreValidationErrorsOn.AddRange(validationHack.Values);
            }

            parser.SqlText.Text = sqlToValidate;

            // SQL that fails to parse, or has no statement, comes back unchanged except that flow
            // variables are already replaced by generated names.
            if (parser.Parse() != 0)
            {
                return sqlToValidate;
            }

            if (parser.SqlStatements.Count() == 0)
            {
                return sqlToValidate;
            }

            var sqlStatement = parser.SqlStatements.get_Statements(0);

            // Unquoted names given so far in this statement, used to keep aliases unique.
            var existingAliases = new List<string>();

            for (var i = 0; i < sqlStatement.Fields.Count(); i++)
            {
                var field = sqlStatement.Fields.get_Fields(i);

                string newAlias;
                // For a field with no alias, the alias is derived from the field name. If the
                // result is a reserved keyword it gets an underscore prefix, e.g. 'select' becomes
                // '_select', and is quoted.
                if (string.IsNullOrWhiteSpace(field.FieldAlias))
                {
                    newAlias = this.GenerateCorrectUniqueAliasName(field.FieldName, existingAliases);
                    newAlias = this.TrimAlias(newAlias);
                    if (uiHost.IsReservedKeyword(newAlias))
                    {
                        newAlias = $"_{newAlias}";
                        newAlias = FormatAliasQuotes(newAlias);
                    }

                    // Strips the quotes again so they are added exactly once below.
                    newAlias = this.TrimAlias(newAlias);
                    sqlStatement.Fields.get_Fields(i).aliasclause = new TLz_AliasClause(sqlStatement)
                        {_aliastoken = new TSourceToken(sqlStatement) {AsText = FormatAliasQuotes(newAlias)}};
                }
                else
                {
                    var name = field.FieldAlias;
                    // An existing alias that is a reserved keyword keeps the word, made unique and
                    // quoted, e.g. a second 'date' becomes "date1".
                    if (uiHost.IsReservedKeyword(name))
                    {
                        name = this.TrimAlias(name);
                        if (existingAliases.Contains(name))
                        {
                            name = existingAliases.UniqueName(name, x => x);
                        }

                        existingAliases.Add(name);
                        sqlStatement.Fields.get_Fields(i).aliasclause = new TLz_AliasClause(sqlStatement)
                            {_aliastoken = new TSourceToken(sqlStatement) {AsText = FormatAliasQuotes(name)}};
                    }
                    else
                    {
                        // Any other existing alias is cleaned like a field name: characters other
                        // than letters and digits become underscores, and it is made unique and
                        // quoted.
                        newAlias = this.GenerateCorrectUniqueAliasName(name, existingAliases);
                        sqlStatement.Fields.get_Fields(i).aliasclause = new TLz_AliasClause(sqlStatement)
                            {_aliastoken = new TSourceToken(sqlStatement) {AsText = newAlias}};
                    }
                }
            }

            // Rebuilds the statement text from the changed alias clauses before printing.
            sqlStatement.ReBuildSql();

            return this.AsPrettyText(sqlStatement, handleFlowVariables);
        }

        /// <summary>
        /// Generates a pretty sql statement from the input sqlstatement.
        /// </summary>
        /// <param name="sqlStatement">The sql statement.</param>
        /// <param name="handleFlowVariables">if set to <c>true</c> [handle flow variables].</param>
        /// <returns></returns>
        private string AsPrettyText(TCustomSqlStatement sqlStatement, bool handleFlowVariables)
        {
            // Kept so printing can retry with the rebuilt statement if the token-by-token text
            // does not print.
            string originalText = sqlStatement.AsText;
            try
            {
                var outputSql = new StringBuilder();

                // lof counts the fields used so far; the n-th unquoted alias token is replaced by
                // the n-th field's text.
                int lof = 0;
                for (var i = 0; i < sqlStatement.SourceTokenList.Count(); i++)
                {
                    // Unquoted alias tokens are swapped for field text only while fields remain.
                    // Period tokens are skipped. Every other token is copied, with the first one
                    // in pretty form.
                    if (sqlStatement.SourceTokenList.get_SourceTokens(i).DBObjType == TDBObjType.ttobjAlias &&
                        !sqlStatement.SourceTokenList.get_SourceTokens(i).AsText.StartsWith("\"") &&
                        sqlStatement.Fields.Count() > lof)
                    {
                        var thisAlias = sqlStatement.Fields.get_Fields(lof++).AsText;
                        if (thisAlias.Contains("."))
                        {
                            // Keeps what follows the first dot, e.g. 't.amount' becomes 'amount'.
                            thisAlias = thisAlias.Split(new[] {'.'}, 2)[1];
                        }

                        outputSql.Append(thisAlias);
                    }
                    else if (sqlStatement.SourceTokenList.get_SourceTokens(i).DBObjType != TDBObjType.ttPeriod)
                    {
                        outputSql.Append(i == 0
                            ? sqlStatement.SourceTokenList.get_SourceTokens(i).AsPrettyText
                            : sqlStatement.SourceTokenList.get_SourceTokens(i).AsText);
                    }
                }

                parser.SqlText.Text = outputSql.ToString();
            }
            catch
            {
                // If building the text throws, the parser gets the rebuilt statement text instead.
                parser.SqlText.Text = sqlStatement.AsText;
            }


            // Parse result different from parse was sucecssfull, need to parse before we call pretty print.
            int result = parser.PrettyPrint();
            // If printing fails, the rebuilt statement text is printed instead; if that also
            // fails, the statement's own pretty text is used below.
            if (result != 0)
            {
                parser.SqlText.Text = originalText;
                result = parser.PrettyPrint();
            }

            // Hack to change output to post-format when parse is ok, otherwise we run the string locally trough pretty print instead.
            string s = result == 0 ? parser.FormattedSqlText.Text : sqlStatement.AsPrettyText;

            if (handleFlowVariables)
            {
                // For each generated name, an occurrence inside double quotes becomes the bare
                // variable name with the quotes kept, e.g. "x<hex>" becomes "orderId". Every other
                // occurrence becomes {orderId} again.
                foreach (var thisHack in validationHack)
                {
                    // Hack to remove delimiters around variables that we injected as temp strings, since flow variables won't work if they have delimiters around them.
                    s = Regex.Replace(s, @"(?<=\"")(" + thisHack.Value + @")(?=\"")",
                        thisHack.Key.Trim(new[] {'{', '}'}));

                    // Hack to restore flow variables again after PrettyPrint.
                    s = s.Replace(thisHack.Value, thisHack.Key);
                }
            }

            // Ends the call's ignore list, as ValidateSql does.
            valuesToIgnoreValidationErrorsOn.Clear();

            return s;
        }

        /// <summary>
        /// Parses the input sql and returns a new sqlstatement with pretty print
        /// </summary>
        /// <param name="inputSql">The input SQL.</param>
        /// <returns></returns>
        public string SqlAsPrettyText(string inputSql)
        {
            // Unparsable or empty input is returned as is; if the parser's printer fails, the
            // token-by-token path is used without flow-variable handling.
            parser.SqlText.Text = inputSql;

            if (parser.Parse() != 0)
            {
                return inputSql;
            }

            if (parser.SqlStatements.Count() == 0)
            {
                return inputSql;
            }

            var sqlStatement = parser.SqlStatements.get_Statements(0);

            return parser.PrettyPrint() == 0
                ? parser.FormattedSqlText.Text
                : this.AsPrettyText(sqlStatement, false);
        }

        /// <summary>
        /// Returns the cleaned name quoted and unique, e.g. 'Order Date' gives "Order_Date", or
        /// "Order_Date1" if that is taken; the unquoted form is recorded in allAliases.
        /// </summary>
        private string GenerateCorrectUniqueAliasName(string name, ICollection<string> allAliases)
        {
            string alias = GenerateAliasName(name);
            alias = alias.Trim(new[] {'"'});
            if (allAliases.Contains(alias))
            {
                alias = allAliases.UniqueName(alias, x => x);
            }

            allAliases.Add(alias);
            return FormatAliasQuotes(alias);
        }

        private static string FormatAliasQuotes(string aliasName)
        {
            return "\"" + aliasName + "\"";
        }

        private string GenerateAliasName(string fieldName)
        {
            // Reserved keywords are returned untouched. Otherwise a leading digit and each
            // character that is not a letter or digit become '_', e.g. '2nd-col' gives '_nd_col'.
            // An empty name makes First throw.
            var aliasName = TrimAlias(fieldName);

            if (!uiHost.IsReservedKeyword(aliasName))
            {
                var c = aliasName.ToCharArray();
                if (char.IsNumber(aliasName.First()))
                {
                    c[0] = '_';
                }

                for (var i = 0; i < aliasName.Length; i++)
                {
                    if (!char.IsLetterOrDigit(aliasName[i]))
                    {
                        c[i] = '_';
                    }
                }

                aliasName = new string(c);
            }

            return aliasName;
        }

        /// <summary>
        /// Strips " and the surrounding { and } and removes backslashes.
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns></returns>
        protected virtual string TrimAlias(string fieldName)
        {
            // Quotes are trimmed before braces, so '"{a}"' gives 'a', but '{"a"}' keeps its inner
            // quotes.
            return fieldName.Trim(new[] {'"'}).Trim(new[] {'{', '}'}).Replace(@"\", string.Empty);
        }

        /// <summary>
        /// Hook called for each table token while ValidateSql parses; the base reports nothing.
        /// </summary>
        protected virtual IEnumerable<DataBaseCommandSqlValidationError> CheckForErrorsOnTableToken(
            TSourceToken sourceToken)
        {
            yield break;
        }

        /// <summary>
        /// Override and implement logic in derrived classes to force the parser to accept custom tokens as valid tokens in the sql module.
        /// </summary>
        /// <param name="sqlToValidate">The sql that should pass validation.</param>
        /// <returns>The sql to send to parser.</returns>
        protected virtual string ForceParserToAcceptTokens(string sqlToValidate)
        {
            return sqlToValidate;
        }

        /// <summary>
        /// Replaces each whole-word, case-insensitive occurrence of token with the next entry of
        /// AcceptedTokens and records that entry in the ignore list; e.g. with token 'foo', 'foo +
        /// FOO' uses the first two entries. It stops early when the pool is empty.
        /// </summary>
        protected string ForceParserToAcceptToken(string sqlToValidate, string token)
        {
            while (true)
            {
                var sqlToValidateCaps = sqlToValidate.ToUpper();

                // Uppercasing both sides makes the match case-insensitive; the index found is then
                // applied to the original text.
                var wholeWordMatch = Regex.Match(sqlToValidateCaps, @"\b" + token.ToUpper() + @"\b");
                if (!wholeWordMatch.Success)
                {
                    return sqlToValidate;
                }

                var foundInvalidToken = wholeWordMatch.Index;

                var replacementToken = this.AcceptedTokens.FirstOrDefault();
                if (replacementToken == null)
                {
                    return sqlToValidate;
                }

                sqlToValidate = sqlToValidate.Remove(foundInvalidToken, token.Length)
                    .Insert(foundInvalidToken, replacementToken);
                valuesToIgnoreValidationErrorsOn.Add(replacementToken);
                // Removing the used entry gives the next occurrence a different word; the handler
                // then finds it through the ignore list.
                AcceptedTokens.RemoveAt(0);
            }
        }
    }
}
