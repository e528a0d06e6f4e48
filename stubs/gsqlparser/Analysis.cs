// Part of the gsqlparser stand-in (see TGSqlParser.cs): the tokenizer, the statement splitter, the small syntax
// check of the non-T-SQL dialects, the select-list and table analysis and the formatter.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace gudusoft.gsqlparser
{
    internal static class Lexer
    {
        internal static readonly HashSet<string> Keywords = new HashSet<string>(("SELECT FROM WHERE AND OR NOT IN IS NULL LIKE BETWEEN EXISTS AS ON JOIN INNER LEFT RIGHT FULL OUTER CROSS " +
            "GROUP BY ORDER HAVING UNION ALL DISTINCT UNIQUE TOP INSERT INTO VALUES UPDATE SET DELETE MERGE USING WHEN THEN ELSE END CASE " +
            "CREATE ALTER DROP TRUNCATE TABLE VIEW INDEX BEGIN DECLARE EXEC EXECUTE CALL WITH COMMIT ROLLBACK GRANT REVOKE ASC DESC " +
            "IF WHILE RETURN PROCEDURE FUNCTION TRIGGER PACKAGE REPLACE MINUS INTERSECT EXCEPT LIMIT OFFSET FETCH").Split(' '));

        internal static readonly HashSet<string> StatementStarts = new HashSet<string>(("SELECT INSERT UPDATE DELETE MERGE WITH CREATE ALTER DROP TRUNCATE BEGIN DECLARE " +
            "EXEC EXECUTE CALL COMMIT ROLLBACK GRANT REVOKE SET IF WHILE RETURN REPLACE").Split(' '));

        /// <summary>Splits text into tokens with 1-based line and column; an unclosed string or comment is reported.</summary>
        internal static List<TSourceToken> Tokenize(string text, out System.Tuple<TSourceToken, string> error)
        {
            var tokens = new List<TSourceToken>();
            error = null;
            int i = 0, line = 1, column = 1;
            while (i < text.Length)
            {
                var start = i;
                var c = text[i];
                TokenKind kind;
                string unclosed = null;
                if (char.IsWhiteSpace(c))
                {
                    kind = TokenKind.Whitespace;
                    while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                }
                else if (c == '-' && At(text, i + 1) == '-')
                {
                    kind = TokenKind.LineComment;
                    while (i < text.Length && text[i] != '\n') i++;
                }
                else if (c == '/' && At(text, i + 1) == '*')
                {
                    kind = TokenKind.BlockComment;
                    var end = text.IndexOf("*/", i + 2, System.StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 2;
                    if (end < 0) unclosed = "Comment not closed";
                }
                else if (c == '\'' || c == '"' || c == '[' || c == '`')
                {
                    // Brackets, double quotes and backticks all quote names here, whatever the
                    // dialect, where the General SQL Parser tokenizes each dialect by its own
                    // rules.
                    kind = c == '\'' ? TokenKind.String : TokenKind.QuotedName;
                    var close = c == '[' ? ']' : c;
                    i++;
                    while (true)
                    {
                        if (i >= text.Length) { unclosed = (c == '\'' ? "String" : "Quoted name") + " not closed"; break; }
                        if (text[i] == close)
                        {
                            if (At(text, i + 1) == close) { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                }
                else if (char.IsLetter(c) || c == '_' || c == '#' || c == '$')
                {
                    kind = TokenKind.Word;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '#' || text[i] == '$')) i++;
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(text, i + 1))))
                {
                    kind = TokenKind.Number;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.')) i++;
                }
                else if ((c == ':' || c == '@') && (char.IsLetter(At(text, i + 1)) || At(text, i + 1) == '_' || At(text, i + 1) == '@'))
                {
                    kind = TokenKind.Parameter;
                    i++;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '@')) i++;
                }
                else
                {
                    kind = TokenKind.Symbol;
                    var two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                    i += two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == ":=" || two == "::" ? 2 : 1;
                }

                var token = new TSourceToken(null) { Kind = kind, AsText = text.Substring(start, i - start), XPosition = line, YPosition = column, Offset = start };
                tokens.Add(token);
                if (unclosed != null && error == null) error = System.Tuple.Create(token, unclosed);
                foreach (var ch in token.AsText)
                {
                    if (ch == '\n') { line++; column = 1; } else column++;
                }
            }
            return tokens;
        }

        private static char At(string text, int i) => i < text.Length ? text[i] : '\0';

        /// <summary>Splits at semicolons outside brackets and outside BEGIN/CASE … END blocks; each statement keeps its semicolon.</summary>
        internal static IEnumerable<List<TSourceToken>> SplitStatements(List<TSourceToken> tokens)
        {
            var current = new List<TSourceToken>();
            int depth = 0, blocks = 0;
            foreach (var token in tokens)
            {
                current.Add(token);
                if (token.Is("(")) depth++;
                else if (token.Is(")")) depth--;
                else if (token.Is("BEGIN") || token.Is("CASE")) blocks++;
                else if (token.Is("END") && blocks > 0) blocks--;
                else if (token.Is(";") && depth <= 0 && blocks == 0)
                {
                    yield return current;
                    current = new List<TSourceToken>();
                }
            }
            if (current.Any(t => !t.IsTrivia)) yield return current;
        }
    }

    internal static class SyntaxCheck
    {
        private static readonly string[] ClauseWords = { "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTO", "ON", "SET", "VALUES" };
        private static readonly string[] BinaryOperators = { "=", "<", ">", "<=", ">=", "<>", "!=", "AND", "OR", "LIKE", "||" };

        /// <summary>The first syntax error of a statement (its token and message), or null.</summary>
        internal static System.Tuple<TSourceToken, string> Check(List<TSourceToken> s)
        {
            var body = s.Where(t => !t.Is(";")).ToList();
            if (body.Count == 0) return null;
            // Only a handful of patterns are checked from here on: the first keyword, brackets,
            // commas, the select list, names after FROM/JOIN/INTO/UPDATE and operator operands.
            // Much invalid SQL therefore passes, whereas the General SQL Parser parses each
            // dialect against its full grammar.
            if (!body[0].Is("(") && !(body[0].Kind == TokenKind.Word && Lexer.StatementStarts.Contains(body[0].AsText.ToUpperInvariant())))
                return Error(body[0], "Unknown statement");

            var open = new Stack<TSourceToken>();
            for (var i = 0; i < body.Count; i++)
            {
                var t = body[i];
                var next = i + 1 < body.Count ? body[i + 1] : null;
                if (t.Is("(")) open.Push(t);
                else if (t.Is(")"))
                {
                    if (open.Count == 0) return Error(t, "Unexpected )");
                    open.Pop();
                }
                else if (t.Is(","))
                {
                    if (next == null || next.Is(",") || next.Is(")") || IsClause(next)) return Error(next ?? t, "Expression expected after ,");
                    if (i > 0 && (body[i - 1].Is("(") || body[i - 1].Is("SELECT"))) return Error(t, "Expression expected before ,");
                }
                else if (t.Is("SELECT"))
                {
                    var first = body.Skip(i + 1).FirstOrDefault(n => !n.Is("DISTINCT") && !n.Is("ALL") && !n.Is("UNIQUE"));
                    if (first == null || IsClause(first) || first.Is(")")) return Error(first ?? t, "Select list expected");
                }
                else if (t.Is("FROM") || t.Is("JOIN") || t.Is("UPDATE") || (t.Is("INTO") && i > 0 && body[i - 1].Is("INSERT")))
                {
                    if (next == null || !(next.IsName || next.Is("(") || next.Kind == TokenKind.Word && !IsClause(next))) return Error(next ?? t, "Name expected after " + t.AsText.ToUpperInvariant());
                }
                else if (BinaryOperators.Any(t.Is) || t.Is("WHERE") || t.Is("ON") || t.Is("HAVING"))
                {
                    if (next == null || next.Is(")") || next.Is(",") || IsClause(next) || BinaryOperators.Any(next.Is) && !next.Is("<") && !next.Is(">"))
                        return Error(next ?? t, "Expression expected after " + t.AsText.ToUpperInvariant());
                }
            }
            return open.Count > 0 ? Error(open.Peek(), "( not closed") : null;
        }

        private static bool IsClause(TSourceToken t) => ClauseWords.Any(t.Is);

        private static System.Tuple<TSourceToken, string> Error(TSourceToken token, string message) =>
            System.Tuple.Create(token, $"{message} near '{token.AsText}'");
    }

    internal static class Analyzer
    {
        private static readonly string[] ListEnds = { "FROM", "INTO", "WHERE", "UNION", "ORDER", "GROUP", "HAVING", "MINUS", "INTERSECT", "EXCEPT", ";" };
        private static readonly string[] TableEnds = { "WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "ON", "GROUP", "ORDER", "HAVING", "UNION", "SET", "VALUES", "SELECT", "USING", ";", ")" };

        /// <summary>Finds the fields of the statement's first select list and the tables it names.</summary>
        internal static void Analyze(TCustomSqlStatement statement, List<TSourceToken> tokens, List<TLzField> fields, List<TSourceToken> tables)
        {
            var s = tokens.Where(t => !t.IsTrivia).ToList();
            int depth = 0, selectAt = -1;
            for (var i = 0; i < s.Count && selectAt < 0; i++)
            {
                if (s[i].Is("(")) depth++;
                else if (s[i].Is(")")) depth--;
                else if (depth == 0 && s[i].Is("SELECT")) selectAt = i;
            }
            if (selectAt >= 0) ReadFields(s, selectAt + 1, fields, tokens);

            var insert = s.Count > 0 && (s[0].Is("INSERT") || s[0].Is("MERGE"));
            for (var i = 0; i < s.Count; i++)
            {
                if (s[i].Is("FROM") || s[i].Is("JOIN") || s[i].Is("UPDATE") || (s[i].Is("INTO") && insert))
                    ReadTables(s, i + 1, tables, TDBObjType.ttobjObjectName, s[i].Is("FROM"));
                else if (s[i].Is("TABLE") && i > 0 && (s[i - 1].Is("CREATE") || s[i - 1].Is("ALTER") || s[i - 1].Is("DROP") || s[i - 1].Is("TRUNCATE")))
                    ReadTables(s, i + 1, tables, s[i - 1].Is("CREATE") ? TDBObjType.ttobjTable : TDBObjType.ttobjObjectName, false);
            }
        }

        private static void ReadFields(List<TSourceToken> s, int i, List<TLzField> fields, List<TSourceToken> all)
        {
            while (i < s.Count && (s[i].Is("DISTINCT") || s[i].Is("ALL") || s[i].Is("UNIQUE"))) i++;
            if (i < s.Count && s[i].Is("TOP"))
            {
                i++;
                if (i < s.Count && s[i].Is("(")) { while (i < s.Count && !s[i].Is(")")) i++; }
                i++;
            }
            var item = new List<TSourceToken>();
            var depth = 0;
            for (; i <= s.Count; i++)
            {
                var t = i < s.Count ? s[i] : null;
                if (t != null && t.Is("(")) depth++;
                if (t != null && t.Is(")")) depth--;
                if (t == null || depth < 0 || depth == 0 && (t.Is(",") || ListEnds.Any(t.Is)))
                {
                    if (item.Count > 0) fields.Add(MakeField(item, all));
                    item = new List<TSourceToken>();
                    if (t == null || !t.Is(",")) return;
                    continue;
                }
                item.Add(t);
            }
        }

        private static TLzField MakeField(List<TSourceToken> item, List<TSourceToken> all)
        {
            var expression = item;
            TSourceToken alias = null;
            var last = item[item.Count - 1];
            var before = item.Count > 1 ? item[item.Count - 2] : null;
            if (item.Count > 2 && before.Is("AS"))
            {
                alias = last;
                expression = item.Take(item.Count - 2).ToList();
            }
            else if (before != null && (last.IsName || last.Kind == TokenKind.QuotedName) &&
                     (before.IsName || before.Kind == TokenKind.String || before.Kind == TokenKind.Number || before.Is(")") || before.Is("END")))
            {
                alias = last;
                expression = item.Take(item.Count - 1).ToList();
            }
            if (alias != null) alias.DBObjType = TDBObjType.ttobjAlias;

            for (var i = 0; i < expression.Count; i++)
            {
                var next = i + 1 < expression.Count ? expression[i + 1] : null;
                if (expression[i].IsName && (next == null || !next.Is(".") && !next.Is("(")))
                {
                    expression[i].DBObjType = TDBObjType.ttobjColumn;
                    if (i > 1 && expression[i - 1].Is(".")) expression[i].PrefixText = expression[i - 2].AsText;
                }
            }
            var plainColumn = expression.Where((t, i) => i % 2 == 0 ? t.IsName : t.Is(".")).Count() == expression.Count && expression.Count % 2 == 1;
            var clause = alias == null ? null : new TLz_AliasClause(null) { _aliastoken = alias };
            return new TLzField
            {
                ExpressionTokens = expression,
                FieldName = plainColumn ? expression.Last().AsText : Text(all, expression[0], expression.Last()),
                StartToken = item[0],
                EndToken = last,
                AsText = Text(all, item[0], last),
                aliasclause = clause,
                OriginalAlias = clause
            };
        }

        private static string Text(List<TSourceToken> all, TSourceToken first, TSourceToken last) =>
            string.Concat(all.Skip(all.IndexOf(first)).Take(all.IndexOf(last) - all.IndexOf(first) + 1).Select(t => t.AsText));

        /// <summary>Reads a (qualified) name, with its alias, and, after FROM, further ones separated by commas.</summary>
        private static void ReadTables(List<TSourceToken> s, int i, List<TSourceToken> tables, TDBObjType type, bool list)
        {
            while (i < s.Count && s[i].IsName)
            {
                var prefix = new List<string>();
                while (i + 2 < s.Count && s[i + 1].Is(".") && s[i + 2].IsName)
                {
                    prefix.Add(s[i].AsText);
                    i += 2;
                }
                s[i].DBObjType = type;
                s[i].PrefixText = string.Join(".", prefix);
                tables.Add(s[i]);
                i++;
                if (i < s.Count && s[i].Is("AS")) i++;
                if (i < s.Count && s[i].IsName && !TableEnds.Any(s[i].Is)) i++;
                if (!list || i >= s.Count || !s[i].Is(",")) return;
                i++;
            }
        }
    }

    internal static class Formatter
    {
        private static readonly string[] NewLineBefore = { "FROM", "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "MINUS", "INTERSECT", "EXCEPT", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "VALUES" };
        private static readonly string[] JoinWords = { "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER" };

        /// <summary>Keywords upper-cased, runs of white space made one space, each clause on a line of its own.</summary>
        internal static string Format(List<TSourceToken> tokens)
        {
            var text = new StringBuilder();
            var space = false;
            TSourceToken previous = null;
            foreach (var token in tokens)
            {
                if (token.Kind == TokenKind.Whitespace)
                {
                    space = true;
                    continue;
                }
                var lineBreak = previous != null && (previous.Kind == TokenKind.LineComment ||
                    NewLineBefore.Any(token.Is) && !(token.Is("JOIN") && JoinWords.Any(previous.Is)));
                if (previous != null)
                {
                    text.Append(lineBreak ? System.Environment.NewLine : space ? " " : string.Empty);
                }
                text.Append(token.AsPrettyText.TrimEnd('\r', '\n'));
                previous = token;
                space = false;
            }
            return text.ToString();
        }
    }
}
