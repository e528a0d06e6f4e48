/*
 * Turns script text into a lazy sequence of tokens that each hold only a type, a start offset and
 * a length into the input, so callers recover a token's text with Extract against the same string.
 * Tokenize drives a TextParser: after skipping whitespace it tries, in a fixed order, a line
 * comment, a quoted string, a number, the word keywords and arrows (when enabled),
 * single-character operators, the operator table, a name, punctuation, and finally an Unknown
 * fallback, and the first branch that matches wins. Word keywords and word operators go through
 * PeekForOperatorOrNull, which rejects a match that runs straight into more name characters.
 * Token.IsReservedTokenType marks every type except Symbol, Unknown and the statement-opener
 * keywords that ExpressionParser lists.
 */
using ElbeRix.Flow.Engine.Scripting.Compilation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Holds no per-instance state; the operator table is static, so one instance can serve any
    /// number of Tokenize calls.
    /// </summary>
    public class Tokenizer
    {
        /// <summary>
        /// Keyword values carry AlphaKeywordToken, but Tokenize matches its own string literals, so
        /// adding or renaming a keyword here does not change what is recognized until a matching
        /// branch is added to Tokenize.
        /// </summary>
        public enum TokenType
        {
            Unknown,

            Symbol,
            Equals,

            OpeningParanthesis,
            ClosingParanthesis,

            StringLiteral,
            /// <summary>
            /// Emitted when a quote has no closing quote before a carriage return or the end of
            /// text; the token spans to the end of the text and ends the sequence.
            /// </summary>
            UnfinishedStringLiteral,
            NumberLiteral,

            LessThan,
            GreaterThan,

            // + | - | * | / | & | AND | OR | NOT
            BinaryOperator,
            /// <summary>
            /// Tokenize emits UnaryOperator only for NOT, and BinaryOperator for /, &amp;, !=,
            /// &lt;=, &gt;=, AND, OR, IN, MOD and LIKE taken from the operator table.
            /// </summary>
            UnaryOperator,

            /// <summary>
            /// Minus, Plus, Times and Equals come from their own branches, which run before the
            /// operator table, so these characters never become BinaryOperator.
            /// </summary>
            Minus,
            Plus,
            Times,
            /// <summary>
            /// ThinArrow and Lambda are produced only when keyword recognition is on; otherwise
            /// "-&gt;" comes out as Minus then GreaterThan and "=&gt;" as Equals then GreaterThan.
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


            /// <summary>
            /// Tokenize never produces Like: the word LIKE is found in the operator table and
            /// yields BinaryOperator.
            /// </summary>
            [Tokenizer.AlphaKeywordToken()]
            Like,

            [Tokenizer.AlphaKeywordToken()]
            Where,

            [Tokenizer.AlphaKeywordToken()]
            Except,

            [Tokenizer.AlphaKeywordToken()]
            With,

            [Tokenizer.AlphaKeywordToken()]
            Case,
            [Tokenizer.AlphaKeywordToken()]
            When,
            [Tokenizer.AlphaKeywordToken()]
            Then,
            [Tokenizer.AlphaKeywordToken()]
            Else,

            [Tokenizer.AlphaKeywordToken()]
            Table,
            [Tokenizer.AlphaKeywordToken()]
            Let,
            [Tokenizer.AlphaKeywordToken()]
            Set,
            [Tokenizer.AlphaKeywordToken()]
            Type,

            [Tokenizer.AlphaKeywordToken()]
            If,
            [Tokenizer.AlphaKeywordToken()]
            ElseIf,
            [Tokenizer.AlphaKeywordToken()]
            End,
            [Tokenizer.AlphaKeywordToken()]
            Return,
            [Tokenizer.AlphaKeywordToken()]
            Break,
            [Tokenizer.AlphaKeywordToken()]
            Continue,
            [Tokenizer.AlphaKeywordToken()]
            Error,
            /// <summary>
            /// Tokenize produces Call for the word EXEC.
            /// </summary>
            [Tokenizer.AlphaKeywordToken()]
            Call,

            [Tokenizer.AlphaKeywordToken()]
            For,
            [Tokenizer.AlphaKeywordToken()]
            Of,
            [Tokenizer.AlphaKeywordToken()]
            Do,
            [Tokenizer.AlphaKeywordToken()]
            Done,

            [Tokenizer.AlphaKeywordToken("=>")]
            Lambda,
            [Tokenizer.AlphaKeywordToken("FUNCTION", "FUN")]
            Function,

            [Tokenizer.AlphaKeywordToken()]
            As,

            [Tokenizer.AlphaKeywordToken()]
            Map,

            [Tokenizer.AlphaKeywordToken()]
            Order,

            [Tokenizer.AlphaKeywordToken()]
            By,

            [Tokenizer.AlphaKeywordToken("ASC")]
            Ascending,

            [Tokenizer.AlphaKeywordToken("DESC")]
            Descending,

            /// <summary>
            /// Comments are returned in the sequence rather than dropped; the span runs from the
            /// two slashes up to, but not including, the line break.
            /// </summary>
            InLineComment
        }


        /// <summary>
        /// A span in the source text; the token never stores the text itself, so it is only
        /// meaningful together with the string it was produced from.
        /// </summary>
        public class Token
        {
            /// <summary>
            /// Filled once by the static constructor and only read afterwards.
            /// </summary>
            static List<TokenType> ReservedTokenTypes;

            public int Start { get; set; }
            public int Length { get; set; }

            /// <summary>
            /// Exclusive end offset: Start 4 and Length 3 give End 7, the index just past the last
            /// character.
            /// </summary>
            public int End
            {
                get { return this.Start + this.Length; }
            }

            public TokenType Type { get; set; }

            /// <summary>
            /// Runs once, before Token is first used, and takes a snapshot of
            /// ExpressionParser.StatementOpenerKeywords through ToList, so later changes to that
            /// collection are not reflected. Each TokenType value from EnumHelper is kept unless it
            /// is Symbol, Unknown or a statement opener.
            /// </summary>
            static Token()
            {
                ReservedTokenTypes = EnumHelper.GetValues(typeof(TokenType))
                    .Cast<TokenType>()
                    .Where(p => !p.Equals(TokenType.Symbol))
                    .Where(p => !p.Equals(TokenType.Unknown))
                    .Where(p => !ExpressionParser.StatementOpenerKeywords.Contains(p))
                    .ToList();
            }


            public override string ToString()
            {
                return $"{Type} ({Start}, {Length})";
            }

            /// <summary>
            /// A linear search of the cached list; Symbol and Unknown never count as reserved.
            /// </summary>
            public bool IsReservedTokenType
            {
                get { return ReservedTokenTypes.Contains(Type); }
            }
        }

        /// <summary>
        /// Applied to keyword fields of TokenType; the constructor keeps none of its arguments, so
        /// the listed spellings are not available through the attribute at runtime.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class AlphaKeywordTokenAttribute : Attribute
        {
            public AlphaKeywordTokenAttribute(params string[] names)
            {
            }
        }

        /// <summary>
        /// Returns a list of tokens in given text stream.
        /// </summary>
        public static IEnumerable<Token> TokenizeText(string expression)
        {
            // A new Tokenizer per call is enough because the class keeps no instance state;
            // keyword recognition is on.
            return new Tokenizer().Tokenize(expression);
        }

        /// <summary>
        /// Returns a list of tokens in given text stream.
        /// </summary>
        public IEnumerable<Token> Tokenize(string expression)
        {
            return Tokenize(expression, true);
        }

        /// <summary>
        /// Tokenizes the text.
        /// </summary>
        /// <param name="recognizeAlphaKeywords">
        /// When <c>True</c>, tokenizes words as <c>WHERE</c> to <see cref="Token.Type"/> <see cref="TokenType.Where"/>.
        /// </param>
        public IEnumerable<Token> Tokenize(string expression, bool recognizeAlphaKeywords)
        {
            // Because this is an iterator, the parser is created only when enumeration starts, and
            // each new enumeration of the result scans the text again from the beginning.
            var parser = new TextParser(expression);

            while (!parser.EndOfText)
            {
                // Trailing whitespace can leave the parser at the end, and every branch below
                // peeks at a character, so the loop stops here instead.
                parser.MovePastWhitespace();
                if (parser.EndOfText) yield break;

                var text = "";
                // Checked before everything else so that "//" is read as a comment rather than as
                // two "/" operators.
                if (parser.PeekString(2) == "//")
                {
                    var length = ScanUntilInLineCommentEnd(parser);
                    // Each branch builds its token from the position before MoveAhead, which is
                    // why it yields first and advances afterwards.
                    yield return new Token
                    {
                        Type = TokenType.InLineComment,
                        Start = parser.Position,
                        Length = length
                    };
                    parser.MoveAhead(length);
                }
                else if (parser.Peek() == '\'' || parser.Peek() == '"')
                {
                    // Either single or double quotes open a literal, and the other kind may appear
                    // inside it; the length counts both quotes, so 'ab' gives 4.
                    var length = ScanUntilStringLiteralEnd(parser);

                    if (length == -1)
                    {
                        //encountered the end of the expression stream before the end of the string literal
                        yield return new Token
                        {
                            Type = TokenType.UnfinishedStringLiteral,
                            Start = parser.Position,
                            Length = expression.Length - parser.Position
                        };
                        // Nothing after an unfinished literal is tokenized, because the token
                        // already covers the rest of the text.
                        yield break;
                    }

                    yield return new Token { Type = TokenType.StringLiteral, Start = parser.Position, Length = length };

                    parser.MoveAhead(length);
                }
                else if (char.IsNumber(parser.Peek()))
                {
                    // A literal must start with a digit: "-5" yields Minus then NumberLiteral, and
                    // ".5" yields Dot then NumberLiteral.
                    var length = ScanUntilNumericLiteralEnd(parser);
                    yield return new Token { Type = TokenType.NumberLiteral, Start = parser.Position, Length = length };
                    parser.MoveAhead(length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "WHERE")) != null)
                {
                    yield return new Token { Type = TokenType.Where, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "TYPE")) != null)
                {
                    yield return new Token { Type = TokenType.Type, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "ORDER")) != null)
                {
                    yield return new Token { Type = TokenType.Order, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "BY")) != null)
                {
                    yield return new Token { Type = TokenType.By, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "ASC")) != null)
                {
                    yield return new Token { Type = TokenType.Ascending, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "DESC")) != null)
                {
                    yield return new Token { Type = TokenType.Descending, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "TABLE")) != null)
                {
                    yield return new Token { Type = TokenType.Table, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "EXCEPT")) != null)
                {
                    yield return new Token { Type = TokenType.Except, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }

                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "WITH")) != null)
                {
                    yield return new Token { Type = TokenType.With, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "MAP")) != null)
                {
                    yield return new Token { Type = TokenType.Map, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "CASE")) != null)
                {
                    yield return new Token { Type = TokenType.Case, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "WHEN")) != null)
                {
                    yield return new Token { Type = TokenType.When, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "THEN")) != null)
                {
                    yield return new Token { Type = TokenType.Then, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "IF")) != null)
                {
                    yield return new Token { Type = TokenType.If, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "ELSEIF")) != null)
                {
                    yield return new Token { Type = TokenType.ElseIf, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "RETURN")) != null && parser.Peek(-1) != '.')
                {  // The '.' check is here because RETURN can sometimes be used as a column name.
                    // Only the character right before RETURN is checked, so "x . RETURN" with
                    // spaces still gives the keyword. When a dot does precede it, no later branch
                    // matches the word and it is scanned as a Symbol.
                    yield return new Token { Type = TokenType.Return, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "BREAK")) != null)
                {
                    yield return new Token { Type = TokenType.Break, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "CONTINUE")) != null)
                {
                    yield return new Token { Type = TokenType.Continue, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "ELSE")) != null)
                {
                    yield return new Token { Type = TokenType.Else, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "END")) != null)
                {
                    yield return new Token { Type = TokenType.End, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "LET")) != null)
                {
                    yield return new Token { Type = TokenType.Let, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "SET")) != null)
                {
                    yield return new Token { Type = TokenType.Set, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "EXEC")) != null)
                {
                    yield return new Token { Type = TokenType.Call, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "FOR")) != null)
                {
                    yield return new Token { Type = TokenType.For, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "OF")) != null)
                {
                    yield return new Token { Type = TokenType.Of, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "DO")) != null)
                {
                    // DO is tried before DONE, but at "DONE" the boundary check rejects DO because
                    // 'N' follows, so DONE still reaches the next branch.
                    yield return new Token { Type = TokenType.Do, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "DONE")) != null)
                {
                    yield return new Token { Type = TokenType.Done, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "ERROR")) != null)
                {
                    yield return new Token { Type = TokenType.Error, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "FUNCTION") ?? PeekForOperatorOrNull(parser, "FUN")) != null)
                {
                    // FUNCTION is tried first; at "FUNCTION" the shorter FUN would be rejected
                    // anyway because 'C' follows it.
                    yield return new Token { Type = TokenType.Function, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "AS")) != null)
                {
                    yield return new Token { Type = TokenType.As, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "->")) != null)
                {
                    // The arrows are checked before the single '-' and '=' branches so that "->"
                    // and "=>" are not split; they skip the boundary test because they do not
                    // start with a letter.
                    yield return new Token { Type = TokenType.ThinArrow, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
                }
                else if (recognizeAlphaKeywords && (text = PeekForOperatorOrNull(parser, "=>")) != null)
                {
                    yield return new Token { Type = TokenType.Lambda, Start = parser.Position, Length = text.Length };
                    parser.MoveAhead(text.Length);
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
                    yield return new Token { Type = TokenType.Equals, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
                else if ((text = PeekForOperatorOrNull(parser, operators)) != null)
                {
                    if (text.ToUpper().Equals("NOT"))
                    {
                        yield return new Token { Type = TokenType.UnaryOperator, Start = parser.Position, Length = text.Length };
                    }
                    else if (text == "<")
                    {
                        // Lone < and > get their own types; "<=" and ">=" come before them in the
                        // table and come out as BinaryOperator.
                        yield return new Token { Type = TokenType.LessThan, Start = parser.Position, Length = 1 };
                    }
                    else if (text == ">")
                    {
                        yield return new Token { Type = TokenType.GreaterThan, Start = parser.Position, Length = 1 };
                    }
                    else
                    {
                        yield return new Token { Type = TokenType.BinaryOperator, Start = parser.Position, Length = text.Length };
                    }
                    parser.MoveAhead(text.Length);
                }
                else if (char.IsLetter(parser.Peek()) || parser.Peek() == '_' || parser.Peek() == '$')
                {
                    // A name starts with a letter, '_' or '$' and continues with letters, digits,
                    // '_' or '$'; "$row_2.x" yields Symbol "$row_2", then Dot, then Symbol "x".
                    var length = ScanUntilSymbolEnd(parser);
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
                    // Any other character, such as '#' or a '!' not followed by '=', becomes a
                    // one-character Unknown token, so the loop still advances.
                    yield return new Token { Type = TokenType.Unknown, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                }
            }
        }

        /// <summary>
        /// Overload that checks a single candidate.
        /// </summary>
        protected string PeekForOperatorOrNull(TextParser parser, string op)
        {
            return PeekForOperatorOrNull(parser, new string[] { op });
        }

        /// <summary>
        /// Returns the matched candidate text, or null. A candidate starting with a letter is
        /// accepted only at the end of text or when the next character is whitespace or one of ( [
        /// { ; : ) } ] , &lt;; so "IF(" matches IF while "IFX" and "END." do not, and "END." is
        /// then scanned as a Symbol. Candidates such as "-&gt;" or "&lt;=" are returned without
        /// this boundary test.
        /// </summary>
        protected string PeekForOperatorOrNull(TextParser parser, IEnumerable<string> operators)
        {
            var text = parser.PeekFirst(operators);
            if (text != null)
            {
                if (Char.IsLetter(text[0]))
                {
                    // At the end of text there is no following character to test, so the word
                    // counts as standalone.
                    if (parser.IsPastEof(text.Length)) return text;
                    var c = parser.Peek(text.Length);
                    if (Char.IsWhiteSpace(c) || c == '(' || c == '[' || c == '{' || c == ';' || c == ':' || c == ')' || c == '}' || c == ']' || c == ',' || c == '<') return text;
                    return null;
                }
            }
            return text;
        }

        /// <summary>
        /// Scans from the opening quote for the same quote character, with no escape handling, so
        /// the literal ends at the first matching quote. Only '\r' stops the scan early, so a bare
        /// '\n' inside quotes stays part of the literal; a carriage return or the end of text
        /// before the closing quote returns -1.
        /// </summary>
        private int ScanUntilStringLiteralEnd(TextParser parser)
        {
            var quoteType = parser.Peek();
            var scan = 1;
            while (parser.Peek(scan) != quoteType && parser.Peek(scan) != '\r' && !parser.IsPastEof(scan))
            {
                scan++;
            }

            // no end-quote found
            if (parser.IsPastEof(scan) || parser.Peek(scan) == '\r') return -1;

            // scan is the index of the closing quote, so adding one counts that quote: for "ab"
            // the closing quote is at index 3 and the length is 4.
            return scan + 1;
        }

        /// <summary>
        /// The result counts the two slashes and everything up to, but not including, the next '\r',
        /// '\n' or the end of text. "// x" at the end of the text gives 4.
        /// </summary>
        private int ScanUntilInLineCommentEnd(TextParser parser)
        {
            var scan = 2; // skip past '//'
            while (parser.Peek(scan) != '\r' && parser.Peek(scan) != '\n' && !parser.IsPastEof(scan))
            {
                scan++;
            }
            return scan;
        }

        /// <summary>
        /// Counts the first digit plus any following digits and dots, without limiting the number
        /// of dots: "3.14)" gives 4 and "1.2.3" gives 5.
        /// </summary>
        private int ScanUntilNumericLiteralEnd(TextParser parser)
        {
            var scan = 1;
            while (!parser.IsPastEof(scan) && char.IsNumber(parser.Peek(scan)) || parser.Peek(scan) == '.')
            {
                scan++;
            }
            return scan;
        }

        /// <summary>
        /// The caller has already checked the first character, so scanning starts at offset 1 and
        /// stops at the first character that is not a letter, digit, '_' or '$', or at the end of
        /// text.
        /// </summary>
        private int ScanUntilSymbolEnd(TextParser parser)
        {
            var scan = 1;
            while (!parser.IsPastEof(scan) && (char.IsLetterOrDigit(parser.Peek(scan)) || parser.Peek(scan) == '_' || parser.Peek(scan) == '$'))
            {
                scan++;
            }
            return scan;
        }

        /// <summary>
        /// Token offsets refer to the exact string that was tokenized; passing another string gives
        /// other text, or an ArgumentOutOfRangeException from Substring if the span does not fit.
        /// </summary>
        public string Extract(Token token, string expression)
        {
            return expression.Substring(token.Start, token.Length);
        }

        /// <summary>
        /// Shared by all instances. The two-character comparisons come before "&lt;" and "&gt;",
        /// and the word operators are subject to the boundary test in PeekForOperatorOrNull. "+",
        /// "-", "*" and "=" are listed here too, but Tokenize consumes them in earlier branches.
        /// </summary>
        static string[] operators = new[]
        {
            "<=", ">=",
            "<", ">",
            "+", "-", "*", "/",
            "!=", "=", "&",
            "AND", "OR", "NOT", "IN", "MOD", "LIKE"
        };
    }
}
