/*
 * Splits a script expression into a lazy sequence of tokens, each holding a type, a start offset
 * and a length into the input. Tokenize loops over a TextParser, skips whitespace and tries a
 * fixed chain: line comments, quoted strings, numbers, keywords when recognizeAlphaKeywords is
 * set, the single characters - + * =, the operator table, identifiers, other punctuation, and
 * finally Unknown. Letter-led keywords and operators go through PeekForOperatorOrNull, which
 * requires a delimiter or end of text after the word so identifiers are not split. The Scan
 * helpers measure a token's length without moving the parser, and the branch then moves past it.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Legacy
{
    [ExcludeFromCodeCoverage]
    public class Tokenizer
    {
        /// <summary>
        /// Holds no text: the token's text is the Length characters starting at Start in the
        /// expression, as TokenReader.ExtractCurrent slices it.
        /// </summary>
        public class Token
        {
            /// <summary>
            /// Computed once: every enum member except Symbol and Unknown, so literals,
            /// punctuation, operators and InLineComment all count as reserved.
            /// </summary>
            static Token()
            {
                ReservedTokenTypes = Enum.GetValues(typeof(TokenType)).Cast<TokenType>()
                    .Where(p => p != TokenType.Symbol && p != TokenType.Unknown).ToList();
            }

            private static List<TokenType> ReservedTokenTypes { get; set; }

            public int Start { get; set; }

            public int Length { get; set; }

            /// <summary>
            /// Exclusive end offset: a token with Start 4 and Length 3 covers offsets 4 to 6 and
            /// has End 7.
            /// </summary>
            public int End => Start + Length;

            public TokenType Type { get; set; }

            public override string ToString()
            {
                return $"{Type} ({Start}, {Length})";
            }

            /// <summary>
            /// True for keyword, literal, punctuation and comment types, such as Where or
            /// InLineComment, and false for identifiers and unrecognized characters.
            /// </summary>
            public bool IsReservedTokenType => ReservedTokenTypes.Contains(Type);
        }

        public enum TokenType
        {
            Unknown,
            Symbol,
            Equals,
            OpeningParanthesis,
            ClosingParanthesis,
            StringLiteral,
            UnfinishedStringLiteral,
            NumberLiteral,
            LessThan,
            GreaterThan,
            BinaryOperator,
            UnaryOperator,
            Minus,
            Plus,
            Times,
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
            [AlphaKeywordToken]
            Like,
            [AlphaKeywordToken]
            Where,
            [AlphaKeywordToken]
            Except,
            [AlphaKeywordToken]
            Distinct,
            [AlphaKeywordToken]
            Select,
            [AlphaKeywordToken]
            From,
            [AlphaKeywordToken]
            With,
            [AlphaKeywordToken]
            Case,
            [AlphaKeywordToken]
            When,
            [AlphaKeywordToken]
            Then,
            [AlphaKeywordToken]
            Else,
            [AlphaKeywordToken]
            Table,
            [AlphaKeywordToken]
            Let,
            [AlphaKeywordToken]
            Set,
            [AlphaKeywordToken]
            Type,
            [AlphaKeywordToken]
            If,
            [AlphaKeywordToken]
            ElseIf,
            [AlphaKeywordToken]
            End,
            [AlphaKeywordToken]
            Return,
            [AlphaKeywordToken]
            Break,
            [AlphaKeywordToken]
            Continue,
            [AlphaKeywordToken]
            Error,
            [AlphaKeywordToken]
            Call,
            [AlphaKeywordToken]
            For,
            [AlphaKeywordToken]
            Of,
            [AlphaKeywordToken]
            Do,
            [AlphaKeywordToken]
            Done,
            [AlphaKeywordToken]
            Lambda,
            [AlphaKeywordToken]
            Function,
            [AlphaKeywordToken]
            As,
            [AlphaKeywordToken]
            Map,
            [AlphaKeywordToken]
            Order,
            [AlphaKeywordToken]
            By,
            [AlphaKeywordToken]
            Ascending,
            [AlphaKeywordToken]
            Descending,
            InLineComment
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class AlphaKeywordTokenAttribute : Attribute { }

        /// <summary>
        /// Reached only after the keyword and single-character branches. The word entries are tried
        /// whether or not recognizeAlphaKeywords is set, and like keywords they need a delimiter
        /// after them.
        /// </summary>
        private static readonly string[] Operators = { "<=", ">=", "<", ">", "+", "-", "*", "/", "!=", "=", "&", "AND", "OR", "NOT", "IN", "MOD", "LIKE" };

        /// <summary>
        /// Runs lazily: nothing is scanned until the result is enumerated, and each enumeration
        /// rescans from the start. Every branch yields a token whose Start is the parser position
        /// before moving, then moves ahead by exactly that token's length. Tokens therefore never
        /// overlap, and whitespace between them gets no token.
        /// </summary>
        public IEnumerable<Token> Tokenize(string expression, bool recognizeAlphaKeywords)
        {
            var parser = new TextParser(expression);
            while (!parser.EndOfText)
            {
                // If only whitespace was left, the check below ends the loop before any character
                // is peeked.
                parser.MovePastWhitespace();

                if (parser.EndOfText)
                    break;

                int length;
                string next;

                // Tested before the operator table so that "//" is never read as two "/"
                // operators.
                if (parser.PeekFor("//", false))
                {
                    length = ScanUntilInLineCommentEnd(parser);
                    // The token covers the slashes and the comment text but not the line break:
                    // "// hi\r\n" gives length 5.
                    yield return new Token { Type = TokenType.InLineComment, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if(parser.Peek() == '\'' || parser.Peek() == '"')
                {
                    // Both quote kinds start a literal, and the measured length includes both
                    // quotes, so the sliced text still carries them.
                    length = ScanUntilStringLiteralEnd(parser);
                    if (length == -1)
                    {
                        // With no closing quote, the rest of the input becomes one
                        // UnfinishedStringLiteral token and the loop ends, so nothing after it is
                        // tokenized. For example, "'ab" at position 0 gives length 3.
                        yield return new Token { Type = TokenType.UnfinishedStringLiteral, Start = parser.Position, Length = expression.Length - parser.Position };
                        break;
                    }
                    // For example, 'x' at position 5 yields Start 5, Length 3, and scanning
                    // resumes at 8.
                    yield return new Token { Type = TokenType.StringLiteral, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if(char.IsNumber(parser.Peek()))
                {
                    // char.IsNumber also accepts non-ASCII digits. A sign is never part of the
                    // literal: "-5" yields Minus and then NumberLiteral.
                    length = ScanUntilNumericLiteralEnd(parser);
                    yield return new Token { Type = TokenType.NumberLiteral, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
               
                 //////////////////////////////////////////////
                 ////////// alpha keywords start //////////////
                 //////////////////////////////////////////////
                 
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "WHERE")) != null)
                {
                    // These keyword branches run only when recognizeAlphaKeywords is true;
                    // otherwise the words fall through to the symbol branch. A letter-led keyword
                    // matches only when a delimiter or end of text follows it, so "SELECTED"
                    // becomes a Symbol rather than Select plus ED. For the same reason, "DONE "
                    // still reaches the DONE branch even though DO is tried first.
                    yield return new Token { Type = TokenType.Where, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "DISTINCT")) != null)
                {
                    yield return new Token { Type = TokenType.Distinct, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "SELECT")) != null)
                {
                    yield return new Token { Type = TokenType.Select, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "FROM")) != null)
                {
                    yield return new Token { Type = TokenType.From, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "TYPE")) != null)
                {
                    yield return new Token { Type = TokenType.Type, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "ORDER")) != null)
                {
                    yield return new Token { Type = TokenType.Order, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "BY")) != null)
                {
                    yield return new Token { Type = TokenType.By, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "ASC")) != null)
                {
                    yield return new Token { Type = TokenType.Ascending, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "DESC")) != null)
                {
                    yield return new Token { Type = TokenType.Descending, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "TABLE")) != null)
                {
                    yield return new Token { Type = TokenType.Table, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "EXCEPT")) != null)
                {
                    yield return new Token { Type = TokenType.Except, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "WITH")) != null)
                {
                    yield return new Token { Type = TokenType.With, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "MAP")) != null)
                {
                    yield return new Token { Type = TokenType.Map, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "CASE")) != null)
                {
                    yield return new Token { Type = TokenType.Case, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "WHEN")) != null)
                {
                    yield return new Token { Type = TokenType.When, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "THEN")) != null)
                {
                    yield return new Token { Type = TokenType.Then, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "IF")) != null)
                {
                    yield return new Token { Type = TokenType.If, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "ELSEIF")) != null)
                {
                    yield return new Token { Type = TokenType.ElseIf, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "RETURN")) != null && parser.Peek(-1) != '.')
                {
                    // Only RETURN checks the preceding character. After a dot, as in "job.RETURN",
                    // the word is not a keyword and falls through to the symbol branch.
                    yield return new Token { Type = TokenType.Return, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "BREAK")) != null)
                {
                    yield return new Token { Type = TokenType.Break, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "CONTINUE")) != null)
                {
                    yield return new Token { Type = TokenType.Continue, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "ELSE")) != null)
                {
                    yield return new Token { Type = TokenType.Else, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "END")) != null)
                {
                    yield return new Token { Type = TokenType.End, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "LET")) != null)
                {
                    yield return new Token { Type = TokenType.Let, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "SET")) != null)
                {
                    yield return new Token { Type = TokenType.Set, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "EXEC")) != null)
                {
                    // EXEC is the source word for the Call token type.
                    yield return new Token { Type = TokenType.Call, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "FOR")) != null)
                {
                    yield return new Token { Type = TokenType.For, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "OF")) != null)
                {
                    yield return new Token { Type = TokenType.Of, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "DO")) != null)
                {
                    yield return new Token { Type = TokenType.Do, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "ERROR")) != null)
                {
                    yield return new Token { Type = TokenType.Error, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "DONE")) != null)
                {
                    yield return new Token { Type = TokenType.Done, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && ((next = PeekForOperatorOrNull(parser, "FUNCTION")) != null || (next = PeekForOperatorOrNull(parser, "FUN")) != null))
                {
                    // FUNCTION is tried before FUN; both produce a Function token whose length is
                    // that of the matched word.
                    yield return new Token { Type = TokenType.Function, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "AS")) != null)
                {
                    yield return new Token { Type = TokenType.As, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "->")) != null)
                {
                    // The arrows are not letter-led, so no delimiter is needed after them, and
                    // they are tried before Minus and Equals. With recognizeAlphaKeywords off,
                    // "->" yields Minus then GreaterThan, and "=>" yields Equals then GreaterThan.
                    yield return new Token { Type = TokenType.ThinArrow, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }
                else if (recognizeAlphaKeywords && (next = PeekForOperatorOrNull(parser, "=>")) != null)
                {
                    yield return new Token { Type = TokenType.Lambda, Start = parser.Position, Length = next.Length };
                    parser.MoveAhead(next.Length);
                }

                //////////////////////////////////////////////
                /////// alpha keywords end ///////////////////
                //////////////////////////////////////////////

                // punctuation start
                else if (parser.Peek() == '-')
                {
                    // Apart from the arrow forms, these four characters are claimed here and never
                    // start an operator-table match, so "==" yields two Equals tokens.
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
                    yield return new Token { Type = TokenType.Equals, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if ((next = PeekForOperatorOrNull(parser, Operators)) != null)
                {
                    // NOT in any letter case becomes UnaryOperator. A lone "<" or ">" gets its own
                    // type. Everything else, such as "<=", "!=", "/", "&" or "MOD", is a
                    // BinaryOperator.
                    if (next.ToUpper().Equals("NOT"))
                        yield return new Token { Type = TokenType.UnaryOperator, Start = parser.Position, Length = next.Length };
                    else if(next == "<")
                        yield return new Token { Type = TokenType.LessThan, Start = parser.Position, Length = 1};
                    else if(next == ">")
                        yield return new Token { Type = TokenType.GreaterThan, Start = parser.Position, Length = 1};
                    else 
                        yield return new Token { Type = TokenType.BinaryOperator, Start = parser.Position, Length = next.Length };
                    
                    // Advances by the matched length, for example 3 for MOD or 2 for "!=".
                    parser.MoveAhead(next.Length);
                }
                else if(char.IsLetter(parser.Peek()) || parser.Peek() == '_' || parser.Peek() == '$')
                {
                    // Identifiers start with a letter, '_' or '$' and run over letters, digits,
                    // '_' and '$', so "$row_1 " gives a 6-character Symbol. A leading digit goes
                    // to the number branch instead, so "1abc" becomes NumberLiteral "1" and Symbol
                    // "abc".
                    length = ScanUntilSymbolEnd(parser);
                    yield return new Token { Type = TokenType.Symbol, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if (parser.Peek() == '.')
                {
                    yield return new Token { Type = TokenType.Dot, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '|')
                {
                    yield return new Token { Type = TokenType.Pipe, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '?')
                {
                    yield return new Token { Type = TokenType.QuestionMark, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == ':')
                {
                    yield return new Token { Type = TokenType.Colon, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == ';')
                {
                    yield return new Token { Type = TokenType.Semicolon, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == ',')
                {
                    yield return new Token { Type = TokenType.Comma, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '(')
                {
                    yield return new Token { Type = TokenType.OpeningParanthesis, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == ')')
                {
                    yield return new Token { Type = TokenType.ClosingParanthesis, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '[')
                {
                    yield return new Token { Type = TokenType.OpeningBrace, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == ']')
                {
                    yield return new Token { Type = TokenType.ClosingBrace, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '{')
                {
                    yield return new Token { Type = TokenType.OpeningCurlyBrace, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if (parser.Peek() == '}')
                {
                    yield return new Token { Type = TokenType.ClosingCurlyBrace, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else
                {
                    // Any other character, such as '#' or a lone '!', becomes a one-character
                    // Unknown token, and scanning continues with the next character.
                    yield return new Token { Type = TokenType.Unknown, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
            }
        }

        protected static string PeekForOperatorOrNull(TextParser parser, string op)
        {
            // Delegates to the sequence overload so a single keyword follows the same delimiter
            // rule.
            return PeekForOperatorOrNull(parser, op.Yield());
        }

        /// <summary>
        /// Returns the candidate PeekFirst reports at the current position, or null. A letter-led
        /// candidate is accepted only at end of text or before whitespace or one of ( [ { ; : ) } ]
        /// , &lt;. Other candidates, such as "&lt;=" or "-&gt;", need no delimiter. For example,
        /// "AND(" yields AND, while "ANDY" and "AND." yield null, which leaves AND to be read as a
        /// Symbol.
        /// </summary>
        protected static string PeekForOperatorOrNull(TextParser parser, IEnumerable<string> operators)
        {
            var next = parser.PeekFirst(operators);
            if(next != null && char.IsLetter(next[0]))
            {
                if(parser.IsPastEof(next.Length))
                    return next;
                var c = parser.Peek(next.Length);
                // '<' counts as a delimiter, but '>', '=', '.', operators and quotes do not.
                if (char.IsWhiteSpace(c) || c == '(' || c == '[' || c == '{' || c == ';' || c == ':' || c == ')' || c == '}' || c == ']' || c == ',' || c == '<')
                    return next;
                return null;
            }
            return next;
        }
        
        /// <summary>
        /// The opening quote sets the closing one, so 'a"b' is a single literal. A '\r' also ends
        /// the scan, and a line broken inside a string returns -1 like a missing quote. Example:
        /// "ab" scans to length 3 and returns 4.
        /// </summary>
        private static int ScanUntilStringLiteralEnd(TextParser parser)
        {
            // length starts at 1 to step past the opening quote. A '\n' without '\r' does not stop
            // the scan, so a literal can span such a line break.
            var ch = parser.Peek();
            var length = 1;
            while (parser.Peek(length) != ch && parser.Peek(length) != '\r' && !parser.IsPastEof(length))
                length++;
            if (parser.IsPastEof(length) || parser.Peek(length) == '\r')
                return -1;
            // Include trailing " in token
            return length + 1;
        }

        /// <summary>
        /// The scan begins after the two slashes and stops at '\r' or '\n'.
        /// </summary>
        private static int ScanUntilInLineCommentEnd(TextParser parser)
        {
            // Starts at 2 to step over the slashes. A comment at the end of the text runs to its
            // last character, so "//x" there gives length 3.
            var length = 2;
            while (!parser.IsPastEof(length) && parser.Peek(length) != '\r' && parser.Peek(length) != '\n')
                length++;
            // Dont include trailing \r in token;
            return length;
        }
        
        private static int ScanUntilNumericLiteralEnd(TextParser parser)
        {
            // Starts at 1 because the caller has already checked the first character.
            var length = 1;
            // Digits and dots are taken in any mix, so "3.14" has length 4 and "1.2.3" is a single
            // 5-character literal.
            while ((!parser.IsPastEof(length) && char.IsNumber(parser.Peek(length))) || parser.Peek(length) == '.')
                length++;
            return length;
        }

        private static int ScanUntilSymbolEnd(TextParser parser)
        {
            // Starts at 1 because the caller has already checked that the first character is a
            // letter, '_' or '$'.
            var length = 1;
            while (!parser.IsPastEof(length) && 
                   (char.IsLetterOrDigit(parser.Peek(length)) || parser.Peek(length) == '_' || parser.Peek(length) == '$'))
                length++;
            return length;
        }
    }
}
