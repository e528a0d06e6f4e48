/*
 * Splits a FlowScript expression string into a lazy sequence of tokens that hold only a type, a
 * start offset and a length; callers recover the text with Extract on the same string. Tokenize
 * skips whitespace and then tries, in a fixed order, comments, quoted strings, numbers, alphabetic
 * keywords, arrows, single-character operators, the shared operator table, symbol names and
 * finally single punctuation characters. The first branch that matches wins, and the parser
 * advances by that token's length. The PeekFor helpers do the lookahead and require alphabetic
 * words to end at whitespace, end of text or a listed delimiter. The version held by the instance
 * decides whether DISTINCT, SELECT and FROM count as keywords, and Token combines the enum with
 * ExpressionParser's statement openers to decide which token types cannot name a symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Allocates tokens represting the input string. The original string is not copied;
    /// instead the tokenizer emits token descriptors representing locations in the input string.
    /// </summary>
    public class Tokenizer
    {
        /// <summary>
        /// Specifies alpha keywords for the specified language version.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class AlphaKeywordTokenAttribute : Attribute
        {
            public AlphaKeywordTokenAttribute(params string[] names)
            {
            }
        }
               
        /// <summary>
        /// Read only in Tokenize: under FlowScriptVersion.Orig the words DISTINCT, SELECT and FROM
        /// are not turned into keyword tokens and are left to the later branches.
        /// </summary>
        private readonly FlowScriptVersion _version;

        /// <summary>
        /// Constructs a tokenizer.
        /// </summary>
        /// <param name="version">Specifies the language version rules to be adhered to.</param>
        public Tokenizer(FlowScriptVersion version)
        {
            _version = version;
        }

        /// <summary>
        /// Fallback table, tried after the dedicated '-', '+', '*' and '=' branches; "&lt;=" and
        /// "&gt;=" are listed ahead of "&lt;" and "&gt;". The alphabetic entries AND, OR, NOT, IN,
        /// MOD and LIKE go through the same delimiter check as keywords, so "INDEX" or "ORIGIN"
        /// stay symbols. They are matched even when Tokenize is told not to recognize alpha
        /// keywords.
        /// </summary>
        private static readonly string[] _operators = new string[] { "<=", ">=", "<", ">", "+", "-", "*", "/", "!=", "=", "&", "AND", "OR", "NOT", "IN", "MOD", "LIKE" };
        
        /// <summary>
        /// Describes a token.
        /// </summary>
        public class Token
        {
            /// <summary>
            /// Fills the reserved set once, before Token is first used: every TokenType except
            /// Symbol and Unknown, minus any type listed in
            /// ExpressionParser.StatementOpenerKeywords. Literals, punctuation, comments and the
            /// remaining keyword types therefore all count as reserved.
            /// </summary>
            static Token()
            {
                ReservedTokenTypes = typeof(TokenType).GetEnumValues().Cast<TokenType>().Where(p => p != TokenType.Symbol && p != TokenType.Unknown).Where(p => !ExpressionParser.StatementOpenerKeywords.Contains(p)).ToHashSet();
            }

            /// <summary>
            /// Token type descriptors that aren't valid for a symbol name.
            /// </summary>
            private static HashSet<TokenType> ReservedTokenTypes { get; set; }
            
            /// <summary>
            /// The token location offset from the beginning of the input string.
            /// </summary>
            public int Start { get; set; }
            
            /// <summary>
            /// The token length/size.
            /// </summary>
            public int Length { get; set; }
            
            /// <summary>
            /// The end position of the token.
            /// </summary>
            public int End { get { return Start + Length; } }
            
            /// <summary>
            /// The type of the token.
            /// </summary>
            public TokenType Type { get; set; }

            public override string ToString()
            {
                // Diagnostic text such as "Symbol (4, 3)" for a three-character symbol at offset
                // 4; the token text itself is not stored, so use Extract to get it.
                return $"{Type} ({Start}, {Length})";
            }

            /// <summary>
            /// Indicates whether the token type can be used for symbols or if it's reserved.
            /// </summary>
            public bool IsReservedTokenType 
            {
                get
                {
                    // Looks up the static set, so it returns false only for Symbol, Unknown and
                    // the statement opener types.
                    return ReservedTokenTypes.Contains(Type);
                }
            }
        }

        /// <summary>
        /// Kinds of token that Tokenize emits. OpeningBrace and ClosingBrace are the square
        /// brackets '[' and ']', while the Curly members are '{' and '}'.
        /// </summary>
        public enum TokenType
        {
            /// <summary>
            /// Emitted with length 1 for any character no other branch accepts, such as '@', or '!'
            /// when it is not followed by '='.
            /// </summary>
            Unknown,
            /// <summary>
            /// Starts with a letter, '_' or '$' and continues with letters, digits, '_' or '$'; a
            /// word that fails a keyword's delimiter check also ends up here.
            /// </summary>
            Symbol,
            Equals,
            OpeningParanthesis,
            ClosingParanthesis,
            StringLiteral,
            /// <summary>
            /// Emitted when a quote is not closed before a carriage return or end of text; it spans
            /// from the quote to the end of the input and is the last token produced.
            /// </summary>
            UnfinishedStringLiteral,
            /// <summary>
            /// Digits and dots with no sign, so "-5" is Minus then NumberLiteral, and "1.2.3" is
            /// one literal of length 5.
            /// </summary>
            NumberLiteral,
            /// <summary>
            /// Only a lone '&lt;' or '&gt;' gets LessThan or GreaterThan; "&lt;=" and "&gt;=" are
            /// reported as BinaryOperator.
            /// </summary>
            LessThan,
            GreaterThan,
            BinaryOperator, // != & AND OR LIKE
            UnaryOperator, // NOT
            /// <summary>
            /// With alpha keywords off, "-&gt;" is not recognized as an arrow and comes out as
            /// Minus followed by GreaterThan.
            /// </summary>
            Minus,
            Plus,
            Times,
            /// <summary>
            /// The two characters "-&gt;", produced only when alpha keywords are recognized.
            /// </summary>
            ThinArrow,
            OpeningBrace,
            ClosingBrace,
            OpeningCurlyBrace,
            ClosingCurlyBrace,
            Colon,
            Semicolon,
            QuestionMark,
            Comma,
            Dot,
            Pipe,
            [AlphaKeywordToken()]
            Like,
            
            [AlphaKeywordToken()]
            Where,
            [AlphaKeywordToken()]
            Except,
            [AlphaKeywordToken()]
            Distinct,
            [AlphaKeywordToken()]
            Select,
            [AlphaKeywordToken()]
            Group,
            [AlphaKeywordToken()]
            From,
            [AlphaKeywordToken()]
            With,
            [AlphaKeywordToken()]
            Case,
            [AlphaKeywordToken()]
            When,
            [AlphaKeywordToken()]
            Then,
            [AlphaKeywordToken()]
            Else,
            [AlphaKeywordToken()]
            Table,
            [AlphaKeywordToken()]
            Let,
            [AlphaKeywordToken()]
            Set,
            [AlphaKeywordToken()]
            Type,
            [AlphaKeywordToken()]
            If,
            [AlphaKeywordToken()]
            ElseIf,
            [AlphaKeywordToken()]
            End,
            [AlphaKeywordToken()]
            Return,
            [AlphaKeywordToken()]
            Break,
            [AlphaKeywordToken()]
            Continue,
            [AlphaKeywordToken()]
            Error,
            [AlphaKeywordToken()]
            Call,
            [AlphaKeywordToken()]
            For,
            [AlphaKeywordToken()]
            Of,
            [AlphaKeywordToken()]
            Do,
            [AlphaKeywordToken()]
            Done,
            /// <summary>
            /// Emitted for "=&gt;"; with alpha keywords off, the same text becomes Equals followed
            /// by GreaterThan.
            /// </summary>
            [AlphaKeywordToken("=>")]
            Lambda,
            /// <summary>
            /// FUNCTION and FUN both produce this type; the delimiter rule keeps a word such as
            /// "FUNNY" a symbol.
            /// </summary>
            [AlphaKeywordToken("FUNCTION", "FUN")]
            Function,

            [AlphaKeywordToken()]
            As,

            [AlphaKeywordToken()]
            Map,

            [AlphaKeywordToken()]
            Order,
            [AlphaKeywordToken()]
            By,
            [AlphaKeywordToken("ASC")]
            Ascending,
            [AlphaKeywordToken("DESC")]
            Descending,
            /// <summary>
            /// One token covering INNER, the whitespace after it and JOIN; INNER or JOIN on its own
            /// fails the pair match and is lexed as a symbol.
            /// </summary>
            [AlphaKeywordToken()]
            InnerJoin,
            [AlphaKeywordToken()]
            On,

            /// <summary>
            /// Comments are yielded as tokens rather than dropped, so they appear in the sequence
            /// Tokenize returns.
            /// </summary>
            InLineComment,
        }

        /// <summary>
        /// Predicate for the GROUP BY lookahead. It skips whitespace on the parser it is given,
        /// which in that use is the second parser already moved past GROUP, and reports whether op
        /// starts there under the same delimiter rule.
        /// </summary>
        private bool FollowedBy(TextParser parser, string op)
        {
            parser.MovePastWhitespace();

            var found = PeekForOperatorOrNull(parser, op);
            if (found != null)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the operator found at parser, or null if no operators found.
        /// </summary>
        protected string PeekForOperatorOrNull(TextParser parser, string op)
        {
            // Delegates to the sequence overload, so a single keyword gets the same delimiter rule
            // as the operator table.
            return PeekForOperatorOrNull(parser, op.Yield());
        }

        /// <summary>
        /// Matches op only when followedBy accepts what comes after it. The predicate gets a second
        /// TextParser built from parser and moved past the operator. The returned text does not
        /// include anything the predicate examined, so GROUP BY yields a token for GROUP alone.
        /// </summary>
        protected string PeekForOperatorOrNull(TextParser parser, string op, Predicate<TextParser> followedBy)
        {
            var theOp = PeekForOperatorOrNull(parser, op);
            if (theOp == null)
                return null;

            var snapshot = new TextParser(parser);
            snapshot.MoveAhead(theOp.Length);
            if (followedBy(snapshot))
                return theOp;
            return null;

        }
        /// <summary>
        /// Matches a run of words separated by whitespace and returns a string whose length covers
        /// the whole run, with each gap filled by the same number of spaces. It returns null if any
        /// word is missing; an empty sequence gives an empty string. For "INNER  JOIN" the result
        /// has length 11, and Tokenize uses only that length.
        /// </summary>
        protected string PeekForOperatorsOrNull(TextParser parser, IEnumerable<string> ops)
        {
            var enumerator = ops.GetEnumerator();
            var builder = new StringBuilder();
            var current = parser;

            while (enumerator.MoveNext())
            {
                var op = enumerator.Current;
                var theOp = PeekForOperatorOrNull(current, op);
                if (theOp == null)
                    return null;
                builder.Append(theOp);
                current = new TextParser(parser);
                current.MoveAhead(theOp.Length);

                // The gap is measured as the change in position across the whitespace skip, so
                // each tab or newline counts as one space.
                int posSnapshot = current.Position;
                current.MovePastWhitespace();

                int length = current.Position - posSnapshot;
                builder.Append(new string(' ', length));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Peeks for any of operators. A result that begins with a letter counts only at end of
        /// text or when directly followed by whitespace or one of ( [ { ; : ) } ] , &lt;. Results
        /// that begin with punctuation, such as "-&gt;" or "&lt;=", are returned without that
        /// check.
        /// </summary>
        protected string PeekForOperatorOrNull(TextParser parser, IEnumerable<string> operators)
        {
            var p = parser.PeekFirst(operators);
            if (p != null && char.IsLetter(p[0]) && !char.IsPunctuation(p[0]))
            {
                // this is an alpha operator, and to avoid confusion with symbols and symbol names starting
                // with these operators, it needs to be separated further by whitespace or a curly brace
                // + needs also to make sure the alpha op is not part of a symbol name by definition of immediate
                // whitespace or a known punctuation/operator character
                if (parser.IsPastEof(p.Length))
                    return p;
                var next = parser.Peek(p.Length);
                // For "AND(x)" the next character is '(' and AND is returned. For "ANDY", "WHERE="
                // or "WHERE.x" the next character is not in the set, so the result is null and the
                // word is later lexed as a symbol.
                if (char.IsWhiteSpace(next) || next == '(' || next == '[' || next == '{' || next == ';' || next == ':' || next == ')' || next == '}' || next == ']' || next == ',' || next == '<')
                    return p;
                return null;
            }
            // Punctuation operators, and a null from PeekFirst, pass straight through.
            return p;
        }

        /// <summary>
        /// Returns the length of a quoted literal including both quotes, or -1 when no closing
        /// quote of the same kind appears before a carriage return or end of text. For 'ab' x the
        /// scan stops at offset 3 and returns 4. There is no escape sequence: the other quote kind
        /// may appear inside, but the same kind always ends the literal, and a bare line feed does
        /// not stop the scan.
        /// </summary>
        private int ScanUntilStringLiteralEnd(TextParser parser)
        {
            var literalType = parser.Peek();
            int scanner = 1;
            while (parser.Peek(scanner) != literalType && parser.Peek(scanner) != '\r' && !parser.IsPastEof(scanner))
                scanner++;

            // An error occurred.
            if (parser.IsPastEof(scanner) || parser.Peek(scanner) == '\r')
                return -1;
            return scanner + 1;
        }

        private int ScanUntilInLineCommentEnd(TextParser parser)
        {
            // Starts just past the two slashes; for "// hi" followed by a line feed, the scan
            // stops at the line feed and returns 5.
            int scanner = 2;
            while (parser.Peek(scanner) != '\r' && parser.Peek(scanner) != '\n' && !parser.IsPastEof(scanner))
                scanner++;

            // The comment runs to the carriage return, line feed or end of text, which is left for
            // the whitespace skip.
            return scanner;
        }

        private int ScanUntilNumericLiteralEnd(TextParser parser)
        {
            // Tokenize calls this only when the first character is a digit, so the scan begins at
            // offset 1 and takes digits and dots. "12.5+1" gives 4, and "3.x" gives 2, leaving x
            // as a symbol.
            int scanner = 1;
            while (!parser.IsPastEof(scanner) && char.IsNumber(parser.Peek(scanner)) || parser.Peek(scanner) == '.')
                scanner++;
            return scanner;
        }

        private int ScanUntilSymbolEnd(TextParser parser)
        {
            // Tokenize calls this only after seeing a letter, '_' or '$', so the scan begins at
            // the second character; "a_b$1.c" gives 5, stopping at the dot.
            int scanner = 1;
            while (!parser.IsPastEof(scanner) &&
                (char.IsLetterOrDigit(parser.Peek(scanner)) || parser.Peek(scanner) == '_' || parser.Peek(scanner) == '$'))
                scanner++;
            return scanner;
        }

        /// <summary>
        /// Enumerates tokens of expression.
        /// </summary>
        /// <param name="expression"></param>
        public IEnumerable<Token> Tokenize(string expression, bool recognizeAlphaKeywords = true)
        {
            // As an iterator, this runs lazily, one token per MoveNext, and each new enumeration
            // starts again at offset 0. With recognizeAlphaKeywords false, every keyword branch
            // and both arrows are skipped, so those words become symbols, yet AND, OR, NOT, IN,
            // MOD and LIKE from the operator table are still recognized.
            var parser = new TextParser(expression);

            while (!parser.EndOfText)
            {
                parser.MovePastWhitespace();
                // Whitespace never becomes a token; this second end check keeps trailing
                // whitespace from reaching the peeks below.
                if (parser.EndOfText)
                    break;

                // Holds whichever lookahead succeeded in the condition chain; each keyword branch
                // uses its length both for Token.Length and to advance.
                string lexeme = String.Empty;
                // Checked before the operator table, where "/" is an operator, so "//" always
                // starts a comment.
                if (parser.PeekFor("//"))
                {
                    var length = ScanUntilInLineCommentEnd(parser);
                    yield return new Token { Type = TokenType.InLineComment, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if (parser.Peek() == '\'' || parser.Peek() == '"')
                {
                    var length = ScanUntilStringLiteralEnd(parser);
                    // An unclosed literal ends tokenization: the token takes the rest of the input
                    // and the loop stops.
                    if (length == -1)
                    {
                        yield return new Token { Type = TokenType.UnfinishedStringLiteral, Start = parser.Position, Length = (expression.Length - parser.Position) };
                        break;
                    }
                    yield return new Token { Type = TokenType.StringLiteral, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if (char.IsNumber(parser.Peek()))
                {
                    // A leading '.' does not start a number, so ".5" becomes Dot then
                    // NumberLiteral.
                    var length = ScanUntilNumericLiteralEnd(parser);
                    yield return new Token { Type = TokenType.NumberLiteral, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "WHERE")) != null)
                {
                    // Keyword branches run in a fixed order before symbols, and each match needs
                    // the delimiter rule in PeekForOperatorOrNull. A shorter word such as DO,
                    // tried before DONE, cannot take the longer word, because the next letter
                    // fails that rule.
                    yield return new Token { Type = TokenType.Where, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (_version != FlowScriptVersion.Orig && recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "DISTINCT")) != null)
                {
                    // DISTINCT, SELECT and FROM are keywords only when the version is not
                    // FlowScriptVersion.Orig.
                    yield return new Token { Type = TokenType.Distinct, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (_version != FlowScriptVersion.Orig && recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "SELECT")) != null)
                {
                    yield return new Token { Type = TokenType.Select, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (_version != FlowScriptVersion.Orig && recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "FROM")) != null)
                {
                    yield return new Token { Type = TokenType.From, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "TYPE")) != null)
                {
                    yield return new Token { Type = TokenType.Type, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }

                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "ORDER")) != null)
                {
                    yield return new Token { Type = TokenType.Order, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "GROUP", (TextParser other) => FollowedBy(other, "BY"))) != null)
                {
                    // Only a GROUP followed by BY qualifies, otherwise GROUP falls through to a
                    // symbol; the BY is lexed as its own By token on the next pass.
                    yield return new Token { Type = TokenType.Group, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorsOrNull(parser, new List<string> { "INNER", "JOIN" })) != null)
                {
                    // Because the length spans both words and the gap, Extract returns a string
                    // such as "INNER JOIN" for this single token.
                    yield return new Token { Type = TokenType.InnerJoin, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "BY")) != null)
                {
                    yield return new Token { Type = TokenType.By, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "ON")) != null)
                {
                    yield return new Token { Type = TokenType.On, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "ASC")) != null)
                {
                    yield return new Token { Type = TokenType.Ascending, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "DESC")) != null)
                {
                    yield return new Token { Type = TokenType.Descending, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "TABLE")) != null)
                {
                    yield return new Token { Type = TokenType.Table, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "EXCEPT")) != null)
                {
                    yield return new Token { Type = TokenType.Except, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "WITH")) != null)
                {
                    yield return new Token { Type = TokenType.With, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "MAP")) != null)
                {
                    yield return new Token { Type = TokenType.Map, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "CASE")) != null)
                {
                    yield return new Token { Type = TokenType.Case, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "WHEN")) != null)
                {
                    yield return new Token { Type = TokenType.When, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "THEN")) != null)
                {
                    yield return new Token { Type = TokenType.Then, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "IF")) != null)
                {
                    yield return new Token { Type = TokenType.If, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "ELSEIF")) != null)
                {
                    yield return new Token { Type = TokenType.ElseIf, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "RETURN")) != null && parser.Peek(-1) != '.')
                {
                    // This is the only keyword that checks the previous character: directly after
                    // a dot, "x.RETURN" yields Symbol, Dot, Symbol.
                    yield return new Token { Type = TokenType.Return, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "BREAK")) != null)
                {
                    yield return new Token { Type = TokenType.Break, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "CONTINUE")) != null)
                {
                    yield return new Token { Type = TokenType.Continue, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "ELSE")) != null)
                {
                    yield return new Token { Type = TokenType.Else, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "END")) != null)
                {
                    yield return new Token { Type = TokenType.End, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "LET")) != null)
                {
                    yield return new Token { Type = TokenType.Let, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "SET")) != null)
                {
                    yield return new Token { Type = TokenType.Set, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "EXEC")) != null)
                {
                    // The word EXEC produces TokenType.Call.
                    yield return new Token { Type = TokenType.Call, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "FOR")) != null)
                {
                    yield return new Token { Type = TokenType.For, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "OF")) != null)
                {
                    yield return new Token { Type = TokenType.Of, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "DO")) != null)
                {
                    yield return new Token { Type = TokenType.Do, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "DONE")) != null)
                {
                    yield return new Token { Type = TokenType.Done, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "ERROR")) != null)
                {
                    yield return new Token { Type = TokenType.Error, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && ((lexeme = PeekForOperatorOrNull(parser, "FUNCTION")) != null || (lexeme = PeekForOperatorOrNull(parser, "FUN")) != null))
                {
                    yield return new Token { Type = TokenType.Function, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "AS")) != null)
                {
                    yield return new Token { Type = TokenType.As, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }

                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "->")) != null)
                {
                    // The arrows are tried after the keywords but before the '-' and '=' branches,
                    // so "->" and "=>" are not split while recognizeAlphaKeywords is true.
                    yield return new Token { Type = TokenType.ThinArrow, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }
                else if (recognizeAlphaKeywords && (lexeme = PeekForOperatorOrNull(parser, "=>")) != null)
                {
                    yield return new Token { Type = TokenType.Lambda, Start = parser.Position, Length = lexeme.Length };
                    parser.MoveAhead(lexeme.Length);
                }

                else if (parser.Peek() == '-')
                {
                    yield return new Token { Type = TokenType.Minus, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '+')
                {
                    yield return new Token { Type = TokenType.Plus, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '*')
                {
                    yield return new Token { Type = TokenType.Times, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '=')
                {
                    // A lone '=' is Equals; "!=" reaches the operator table below because no
                    // earlier branch handles '!'.
                    yield return new Token { Type = TokenType.Equals, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if ((lexeme = PeekForOperatorOrNull(parser, _operators)) != null)
                {
                    // NOT is the only unary operator. A lone '<' or '>' gets a comparison type,
                    // while "<=", ">=", "!=", "/", "&", AND, OR, IN, MOD and LIKE all become
                    // BinaryOperator.
                    if (lexeme.ToUpper().Equals("NOT"))
                        yield return new Token { Type = TokenType.UnaryOperator, Start = parser.Position, Length = lexeme.Length };
                    else if (lexeme == "<")
                        yield return new Token { Type = TokenType.LessThan, Start = parser.Position, Length = 1 };
                    else if (lexeme == ">")
                        yield return new Token { Type = TokenType.GreaterThan, Start = parser.Position, Length = 1 };
                    else
                        yield return new Token { Type = TokenType.BinaryOperator, Start = parser.Position, Length = lexeme.Length };
                    
                    parser.MoveAhead(lexeme.Length);
                }
                else if (char.IsLetter(parser.Peek()) || parser.Peek() == '_' || parser.Peek() == '$')
                {
                    // A keyword that failed its delimiter check, or was switched off by the
                    // version or by recognizeAlphaKeywords, is lexed here as an ordinary symbol.
                    var length = ScanUntilSymbolEnd(parser);
                    yield return new Token { Type = TokenType.Symbol, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else // All else
                {
                    // all single char tokens
                    if (parser.Peek() == '.')
                        yield return new Token { Type = TokenType.Dot, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == '|')
                        yield return new Token { Type = TokenType.Pipe, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == '?')
                        yield return new Token { Type = TokenType.QuestionMark, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == ':')
                        yield return new Token { Type = TokenType.Colon, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == ';')
                        yield return new Token { Type = TokenType.Semicolon, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == ',')
                        yield return new Token { Type = TokenType.Comma, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == '(')
                        yield return new Token { Type = TokenType.OpeningParanthesis, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == ')')
                        yield return new Token { Type = TokenType.ClosingParanthesis, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == '[')
                        yield return new Token { Type = TokenType.OpeningBrace, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == ']')
                        yield return new Token { Type = TokenType.ClosingBrace, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == '{')
                        yield return new Token { Type = TokenType.OpeningCurlyBrace, Start = parser.Position, Length = 1 };
                    else if (parser.Peek() == '}')
                        yield return new Token { Type = TokenType.ClosingCurlyBrace, Start = parser.Position, Length = 1 };
                    else
                        yield return new Token { Type = TokenType.Unknown, Start = parser.Position, Length = 1 };
                    // Every fallback branch, including Unknown, consumes exactly one character, so
                    // this path always moves the loop forward.
                    parser.MoveAhead();
                }
            }

            yield break;
        }

        /// <summary>
        /// Extracts the value of the token from the input string.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public string Extract(Token token, string expression)
        {
            // Start and Length index the string that was passed to Tokenize, so pass that same
            // string; Substring throws ArgumentOutOfRangeException if the token does not fit. For
            // Start 4 and Length 3 on "let abc = 1", this returns "abc".
            return expression.Substring(token.Start, token.Length);
        }
    }
}
