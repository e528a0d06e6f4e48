// Stand-in for gudusoft's General SQL Parser (gudusoft.gsqlparser, not served here): the members the database
// command editor (079) calls. The text is split into tokens and statements here. T-SQL syntax is checked by
// Microsoft's ScriptDom parser; the other dialects (Oracle, MySQL, PostgreSQL) get a small check of their own:
// closed strings, comments and brackets, a known statement keyword first, a select list, a name after FROM/JOIN/INTO,
// no stray commas and no operator without its right-hand side. The fields of each statement's select list (with
// their aliases) and the tables it names are found; pretty printing upper-cases keywords and starts each clause on
// a line of its own.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace gudusoft.gsqlparser
{
    public enum TDbVendor { DbVMssql, DbVOracle, DbVMysql, DbVPostgresql }

    /// <summary>
    /// What a token names: ttobjTable a table being created, ttobjObjectName a table or view a statement reads or
    /// writes (after FROM, JOIN, INTO, UPDATE), ttobjColumn a column of a select list, ttobjAlias a field's alias.
    /// ttobjName (a function name) and ttPeriod (a period clause) are not given by this stand-in.
    /// </summary>
    public enum TDBObjType { ttobjUnknown, ttobjTable, ttobjObjectName, ttobjName, ttobjColumn, ttobjAlias, ttPeriod }

    /// <summary>Raised before an error on a token is recorded; setting ignore to 1 drops the error.</summary>
    public delegate void TParserTokenErrorEvent(object sender, string tokentext, int tokencode, string error, ref int ignore);

    /// <summary>Raised while parsing for each table name a statement holds.</summary>
    public delegate void TTableTokenEvent(object sender, TSourceToken token, TCustomSqlStatement psqlstatement);

    public class TSqlText
    {
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>One syntax error: XPosition is its line, YPosition its column (both 1-based).</summary>
    public class TSyntaxError
    {
        public string Token { get; set; }
        public int XPosition { get; set; }
        public int YPosition { get; set; }
        public string Hint { get; set; }
    }

    public class TGSqlParser
    {
        private readonly TDbVendor vendor;
        private readonly List<TSyntaxError> syntaxErrors = new List<TSyntaxError>();

        public TGSqlParser(TDbVendor vendor)
        {
            this.vendor = vendor;
        }

        public TSqlText SqlText { get; } = new TSqlText();
        public TSqlText FormattedSqlText { get; } = new TSqlText();
        public TStatementList SqlStatements { get; private set; } = new TStatementList(new List<TCustomSqlStatement>());
        public IEnumerable<TSyntaxError> SyntaxErrors => syntaxErrors;
        public string ErrorMessages => string.Join(System.Environment.NewLine, syntaxErrors.Select(e => $"({e.XPosition},{e.YPosition}) {e.Hint}"));

        public event TParserTokenErrorEvent OnParserTokenError;
        public event TTableTokenEvent OnTableToken;

        /// <summary>Parses SqlText; returns 0 when it holds no syntax error, else the number of errors.</summary>
        public int Parse()
        {
            syntaxErrors.Clear();
            var tokens = Lexer.Tokenize(SqlText.Text ?? string.Empty, out var lexError);
            var statements = Lexer.SplitStatements(tokens).Select(t => new TCustomSqlStatement(t)).ToList();
            SqlStatements = new TStatementList(statements);

            if (lexError != null)
            {
                AddError(lexError.Item1, lexError.Item2);
            }
            if (vendor == TDbVendor.DbVMssql)
            {
                new TSql160Parser(true).Parse(new StringReader(SqlText.Text ?? string.Empty), out IList<ParseError> errors);
                foreach (var error in errors)
                {
                    var token = tokens.FirstOrDefault(t => t.Offset >= error.Offset && !t.IsTrivia) ?? tokens.LastOrDefault(t => !t.IsTrivia);
                    AddError(token ?? new TSourceToken(null) { XPosition = error.Line, YPosition = error.Column }, error.Message, error.Line, error.Column);
                }
            }
            else if (lexError == null)
            {
                foreach (var statement in statements)
                {
                    var error = SyntaxCheck.Check(statement.Significant);
                    if (error != null)
                    {
                        AddError(error.Item1, error.Item2);
                    }
                }
            }

            foreach (var statement in statements)
            {
                foreach (var table in statement.Tables)
                {
                    OnTableToken?.Invoke(this, table, statement);
                }
            }
            return syntaxErrors.Count;
        }

        private void AddError(TSourceToken token, string message, int? line = null, int? column = null)
        {
            var ignore = 0;
            OnParserTokenError?.Invoke(this, token.AsText, (int)token.Kind, message, ref ignore);
            if (ignore == 0)
            {
                syntaxErrors.Add(new TSyntaxError { Token = token.AsText, XPosition = line ?? token.XPosition, YPosition = column ?? token.YPosition, Hint = message });
            }
        }

        /// <summary>Parses SqlText and, when it holds no error, writes its statements formatted to FormattedSqlText.</summary>
        public int PrettyPrint()
        {
            var result = Parse();
            if (result == 0)
            {
                FormattedSqlText.Text = string.Join(System.Environment.NewLine, SqlStatements.Select(s => s.AsPrettyText).Where(s => s.Length > 0));
            }
            return result;
        }
    }

    public class TStatementList : IEnumerable<TCustomSqlStatement>
    {
        private readonly List<TCustomSqlStatement> statements;
        internal TStatementList(List<TCustomSqlStatement> statements) => this.statements = statements;
        public TCustomSqlStatement get_Statements(int index) => statements[index];
        public IEnumerator<TCustomSqlStatement> GetEnumerator() => statements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TSourceTokenList : IEnumerable<TSourceToken>
    {
        internal readonly List<TSourceToken> Tokens;
        internal TSourceTokenList(List<TSourceToken> tokens) => Tokens = tokens;
        public TSourceToken get_SourceTokens(int index) => Tokens[index];
        public IEnumerator<TSourceToken> GetEnumerator() => Tokens.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TLzFieldList : IEnumerable<TLzField>
    {
        private readonly List<TLzField> fields;
        internal TLzFieldList(List<TLzField> fields) => this.fields = fields;
        public TLzField get_Fields(int index) => fields[index];
        public IEnumerator<TLzField> GetEnumerator() => fields.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TLz_AliasClause
    {
        public TLz_AliasClause(TCustomSqlStatement statement)
        {
        }

        public TSourceToken _aliastoken;
    }

    /// <summary>One item of a select list: its expression, and its alias when it has one.</summary>
    public class TLzField
    {
        internal List<TSourceToken> ExpressionTokens;
        internal TLz_AliasClause OriginalAlias;

        /// <summary>The column's own name for a plain (qualified) column, else the expression's text.</summary>
        public string FieldName { get; internal set; }
        public string FieldAlias => aliasclause?._aliastoken?.AsText ?? string.Empty;
        public TSourceToken StartToken { get; internal set; }
        public TSourceToken EndToken { get; internal set; }
        public string AsText { get; internal set; }
        public TLz_AliasClause aliasclause;
    }

    public class TCustomSqlStatement
    {
        private List<TSourceToken> tokens;
        private readonly List<TLzField> fields = new List<TLzField>();

        internal TCustomSqlStatement(List<TSourceToken> tokens)
        {
            this.tokens = tokens;
            Analyzer.Analyze(this, tokens, fields, Tables);
        }

        internal List<TSourceToken> Significant => tokens.Where(t => !t.IsTrivia).ToList();
        internal List<TSourceToken> Tables { get; } = new List<TSourceToken>();

        public TLzFieldList Fields => new TLzFieldList(fields);
        public TSourceTokenList SourceTokenList => new TSourceTokenList(tokens);
        public string AsText => string.Concat(tokens.Select(t => t.AsText));
        public string AsPrettyText => Formatter.Format(tokens);

        /// <summary>Writes the fields' alias clauses set since parsing into the statement's tokens.</summary>
        public void ReBuildSql()
        {
            var rebuilt = new List<TSourceToken>(tokens);
            foreach (var field in fields.Where(f => f.aliasclause != f.OriginalAlias && f.aliasclause?._aliastoken != null))
            {
                var alias = field.aliasclause._aliastoken;
                alias.DBObjType = TDBObjType.ttobjAlias;
                var old = field.OriginalAlias?._aliastoken;
                if (old != null)
                {
                    rebuilt[rebuilt.IndexOf(old)] = alias;
                }
                else
                {
                    rebuilt.InsertRange(rebuilt.IndexOf(field.ExpressionTokens.Last()) + 1, new[]
                    {
                        new TSourceToken(this) { AsText = " ", Kind = TokenKind.Whitespace },
                        new TSourceToken(this) { AsText = "AS", Kind = TokenKind.Word },
                        new TSourceToken(this) { AsText = " ", Kind = TokenKind.Whitespace },
                        alias
                    });
                }
                field.OriginalAlias = field.aliasclause;
                field.EndToken = alias;
                field.AsText = string.Concat(rebuilt.SkipWhile(t => t != field.StartToken).TakeWhile(t => t != alias).Select(t => t.AsText)) + alias.AsText;
            }
            tokens = rebuilt;
        }
    }

    internal enum TokenKind { Whitespace, LineComment, BlockComment, Word, QuotedName, String, Number, Parameter, Symbol }

    public class TSourceToken
    {
        public TSourceToken(TCustomSqlStatement statement)
        {
        }

        internal TokenKind Kind;
        internal bool IsTrivia => Kind == TokenKind.Whitespace || Kind == TokenKind.LineComment || Kind == TokenKind.BlockComment;
        internal bool IsKeyword => Kind == TokenKind.Word && Lexer.Keywords.Contains(AsText.ToUpperInvariant());
        internal bool IsName => (Kind == TokenKind.Word && !IsKeyword) || Kind == TokenKind.QuotedName;
        internal bool Is(string text) => (Kind == TokenKind.Word || Kind == TokenKind.Symbol) && string.Equals(AsText, text, System.StringComparison.OrdinalIgnoreCase);

        public string AsText { get; set; } = string.Empty;
        public string AsPrettyText => IsKeyword ? AsText.ToUpperInvariant() : AsText;
        public int XPosition { get; internal set; }
        public int YPosition { get; internal set; }
        public int Offset { get; internal set; }
        public TDBObjType DBObjType { get; internal set; }
        /// <summary>The qualifier written before a name ("app" of app.orders), else empty.</summary>
        public string PrefixText { get; internal set; } = string.Empty;
        public TSourceToken ParentToken { get; internal set; }
    }
}
