/*
 * Turns an expression or script text into a lazily yielded sequence of Token values, each holding
 * only a type, a start offset and a length into that text. Tokenize drives a TextParser cursor.
 * After skipping whitespace it tries its recognizers in a fixed order: line comments, quoted
 * strings, numbers, the alphabetic keywords when enabled, arrows, single arithmetic characters,
 * the operator table, symbols and punctuation. The first match yields a token and advances the
 * cursor; any other character becomes a one-character Unknown token. The Scan helpers only measure
 * a length and leave moving the cursor to the loop.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace ElbeRix.Framework.Parsing
{
	/// <summary>
	/// Has no instance fields, so one instance can tokenize any number of texts, and the static
	/// helpers simply create a fresh one per call.
	/// </summary>
	public class Lexer
	{
	    /// <summary>
	    /// Each two-character comparison is listed ahead of its one-character prefix. '+', '-', '*'
	    /// and '=' are claimed by their own checks in Tokenize before this table is tried, so they
	    /// come out as Plus, Minus, Times and Equals rather than BinaryOperator. The alphabetic
	    /// entries are tried even when recognizeAlphaKeywords is false, and like the keywords they
	    /// must be followed by a boundary character (see PeekForOperatorOrNull).
	    /// </summary>
	    static string[] operators = new[] { "<=", ">=", "<", ">", "+", "-", "*", "/", "!=", "=", "&", "AND", "OR", "NOT", "IN", "MOD", "LIKE" };

		/// <summary>
		/// Like Tokenize, this returns a deferred iterator: no scanning happens until the result is
		/// enumerated, and each new enumeration scans the text again from the start.
		/// </summary>
		public static IEnumerable<Token> TokenizeText(string expression, bool recognizeAlphaKeywords)
		{
            return new Lexer().Tokenize(expression, recognizeAlphaKeywords);
		}

        /// <summary>
        /// Recognizes the alphabetic keywords by default.
        /// </summary>
        public static IEnumerable<Token> TokenizeText(string expression)
        {
            return TokenizeText(expression, true);
        }

        /// <summary>
        /// A one-argument call binds to this overload rather than to the optional parameter below,
        /// and it forwards with keywords on, so both paths behave the same.
        /// </summary>
        public IEnumerable<Token> Tokenize(string expression)
        {
            return Tokenize(expression, true);
        }

		/// <summary>
		/// Every branch builds its token from parser.Position before calling MoveAhead, so Start is
		/// the offset of the token's first character; moving first would shift every Start past its
		/// token. Each branch ends with continue, so only one recognizer fires per iteration and
		/// earlier checks win over later ones.
		/// </summary>
		public IEnumerable<Token> Tokenize(string expression, bool recognizeAlphaKeywords = true)
		{
			var parser = new TextParser(expression);
			
			while (!parser.EndOfText)
			{
				// Whitespace is skipped before the end test, so trailing spaces produce no token.
				parser.MovePastWhitespace();
				if (parser.EndOfText)
				{
					break;
				}
			    string found;

				// Checked before the operator table, where "/" is a binary operator, so "//"
				// starts a comment instead of two divisions.
				if (parser.PeekString(2) == "//")
			    {
					// In-Line comment
			        var chars = ScanUntilInLineCommentEnd(parser);
			        // Comment tokens are yielded like any other; TokenReader removes them when it
			        // builds its list.
			        yield return new Token{ Type = TokenType.InLineComment, Start = parser.Position, Length = chars};
					parser.MoveAhead(chars);
                    continue;
			    }

                // Single and double quotes both open a string, and the literal ends at the next
                // occurrence of the same quote character, so 'a"b' is one literal.
                if (parser.Peek() == '\'' || parser.Peek() == '"')
                {
                    var chars = ScanUntilStringLiteralEnd(parser);
					// -1 means no closing quote was found before a carriage return or the end of
					// text. The rest of the text then becomes one UnfinishedStringLiteral token
					// and the sequence ends, so nothing after the open quote is tokenized.
					if (chars == -1)
					{
                        yield return new Token {Type = TokenType.UnfinishedStringLiteral, Start = parser.Position, Length = expression.Length - parser.Position};
						yield break;
					}

					// The length includes both quotes, so Extract returns the literal with its
					// delimiters.
					yield return new Token { Type = TokenType.StringLiteral, Start = parser.Position, Length = chars };
					parser.MoveAhead(chars);
					continue;
				}

				// Only a numeric character can start a number; a leading '.' or '-' is lexed
				// separately as Dot or Minus, so "-5" is two tokens.
				if (Char.IsNumber(parser.Peek()))
				{
					var chars = ScanUntilNumericLiteralEnd(parser);
					yield return new Token { Type = TokenType.NumberLiteral, Start = parser.Position, Length = chars };
					parser.MoveAhead(chars);
					continue;
				}

				// Each keyword check is skipped entirely when recognizeAlphaKeywords is false, and
				// words such as WHERE then fall through to the symbol branch. A match also needs a
				// boundary character after it, so "WHEREVER" is not split into WHERE plus "VER".
				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "WHERE")) != null)
				{
					yield return new Token { Type = TokenType.Where, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "TYPE")) != null)
                {
                    yield return new Token { Type = TokenType.Type, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "ORDER")) != null)
				{
					yield return new Token { Type = TokenType.Order, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "BY")) != null)
				{
					yield return new Token { Type = TokenType.By, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

                // ASC is tried before AS further down. On the text "ASC" the AS check would fail
                // its boundary test anyway, because 'C' follows.
                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "ASC")) != null)
                {
                    yield return new Token { Type = TokenType.Ascending, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "DESC")) != null)
                {
                    yield return new Token { Type = TokenType.Descending, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "TABLE")) != null)
				{
					yield return new Token { Type = TokenType.Table, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "EXCEPT")) != null)
				{
					yield return new Token { Type = TokenType.Except, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "WITH")) != null)
				{
					yield return new Token { Type = TokenType.With, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "MAP")) != null)
				{
					yield return new Token { Type = TokenType.Map, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "CASE")) != null)
				{
					yield return new Token { Type = TokenType.Case, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "WHEN")) != null)
				{
					yield return new Token { Type = TokenType.When, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "THEN")) != null)
				{
					yield return new Token { Type = TokenType.Then, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "IF")) != null)
				{
					yield return new Token { Type = TokenType.If, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				// ELSEIF is tried before ELSE; on "ELSEIF" a bare ELSE would also be refused,
				// since 'I' is not a boundary character.
				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "ELSEIF")) != null)
				{
					yield return new Token { Type = TokenType.ElseIf, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "RETURN")) != null)
				{
					// A RETURN directly after a dot, as in "x.RETURN", is not taken as the
					// keyword. It falls through the later checks and is lexed as a Symbol.
					if (parser.Peek(-1) != '.')
					{
						yield return new Token { Type = TokenType.Return, Start = parser.Position, Length = found.Length };
						parser.MoveAhead(found.Length);
						continue;
					}
				}

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "BREAK")) != null)
                {
                    yield return new Token { Type = TokenType.Break, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

 				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "CONTINUE")) != null)
                {
                    yield return new Token { Type = TokenType.Continue, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "ELSE")) != null)
				{
					yield return new Token { Type = TokenType.Else, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "END")) != null)
				{
					yield return new Token { Type = TokenType.End, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "LET")) != null)
				{
					yield return new Token { Type = TokenType.Let, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "SET")) != null)
				{
					yield return new Token { Type = TokenType.Set, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "EXEC")) != null)
				{
					yield return new Token { Type = TokenType.Call, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "FOR")) != null)
                {
                    yield return new Token { Type = TokenType.For, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "OF")) != null)
                {
                    yield return new Token { Type = TokenType.Of, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

                // DO is tried before DONE. On "DONE" the DO match is followed by 'N', so it fails
                // the boundary test and returns null, which lets the DONE check below see the
                // word.
                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "DO")) != null)
                {
                    yield return new Token { Type = TokenType.Do, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "DONE")) != null)
                {
                    yield return new Token { Type = TokenType.Done, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

                if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "ERROR")) != null)
                {
                    yield return new Token { Type = TokenType.Error, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

                // Both spellings give a Function token whose length is that of the spelling
                // matched. FUNCTION is tried first; on "FUNCTION" the shorter FUN would be refused
                // by the boundary test anyway.
                if (recognizeAlphaKeywords && ((found = PeekForOperatorOrNull(parser, "FUNCTION")) != null || (found = PeekForOperatorOrNull(parser, "FUN")) != null))
                {
                    yield return new Token { Type = TokenType.Function, Start = parser.Position, Length = found.Length };
                    parser.MoveAhead(found.Length);
                    continue;
                }

 				if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "AS")) != null)
				{
					yield return new Token { Type = TokenType.As, Start = parser.Position, Length = found.Length };
					parser.MoveAhead(found.Length);
					continue;
				}

			    // The arrows are gated by recognizeAlphaKeywords too. Without it, "->" becomes
			    // Minus then GreaterThan, and "=>" becomes Equals then GreaterThan.
			    if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "->")) != null)
			    {
			        yield return new Token { Type = TokenType.ThinArrow, Start = parser.Position, Length = found.Length };
			        parser.MoveAhead(found.Length);
			        continue;
			    }

			    if (recognizeAlphaKeywords && (found = PeekForOperatorOrNull(parser, "=>")) != null)
		        {
		            yield return new Token { Type = TokenType.Lambda, Start = parser.Position, Length = found.Length };
		            parser.MoveAhead(found.Length);
		            continue;
		        }

		        // Apart from the arrows handled above, each of these four characters becomes a
		        // one-character token here, ahead of the operator table; "==" therefore yields two
		        // Equals tokens.
		        if (parser.Peek() == '-')
				{
					yield return new Token { Type = TokenType.Minus, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == '+')
				{
					yield return new Token { Type = TokenType.Plus, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == '*')
				{
					yield return new Token { Type = TokenType.Times, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == '=')
				{
					yield return new Token { Type = TokenType.Equals, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				// Reached only after the arithmetic characters, so in practice it supplies the
				// comparisons, "!=", "&", "/" and the word operators.
				if ((found = PeekForOperatorOrNull(parser, operators)) != null)
				{
                    // NOT is the only entry reported as a unary operator. Bare "<" and ">" get
                    // their own types, while "<=", ">=", "!=" and the remaining entries become
                    // BinaryOperator.
                    if (found.ToUpper().Equals("NOT"))
                    {
                        yield return new Token { Type = TokenType.UnaryOperator, Start = parser.Position, Length = found.Length };
                    }
                    else if (found == "<")
                    {
                        yield return new Token { Type = TokenType.LessThan, Start = parser.Position, Length = 1 };
                    }
                    else if (found == ">")
                    {
                        yield return new Token { Type = TokenType.GreaterThan, Start = parser.Position, Length = 1 };
                    }
                    else
                    {
                        yield return new Token { Type = TokenType.BinaryOperator, Start = parser.Position, Length = found.Length };
                    }
					
					parser.MoveAhead(found.Length);
					continue;
				}

				// Identifiers start with a letter, '_' or '$'. A keyword-like word that failed its
				// boundary test also ends up here as a Symbol.
				if (Char.IsLetter(parser.Peek()) || parser.Peek() == '_' || parser.Peek() == '$')
				{
					var chars = ScanUntilSymbolEnd(parser);					
					yield return new Token { Type = TokenType.Symbol, Start = parser.Position, Length = chars };
					parser.MoveAhead(chars);
					continue;
				}
				
				if (parser.Peek() == '.')
				{
					yield return new Token { Type = TokenType.Dot, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

                if (parser.Peek() == '|')
                {
                    yield return new Token { Type = TokenType.Pipe, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                    continue;
                }

                if (parser.Peek() == '?')
                {
                    yield return new Token { Type = TokenType.QuestionMark, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                    continue;
                }

				if (parser.Peek() == ':')
				{
					yield return new Token { Type = TokenType.Colon, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == ';')
				{
					yield return new Token { Type = TokenType.Semicolon, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == ',')
				{
					yield return new Token { Type = TokenType.Comma, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == '(')
				{
					yield return new Token { Type = TokenType.OpeningParanthesis, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == ')')
				{
					yield return new Token { Type = TokenType.ClosingParanthesis, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == '[')
				{
					yield return new Token { Type = TokenType.OpeningBrace, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

				if (parser.Peek() == ']')
				{
					yield return new Token { Type = TokenType.ClosingBrace, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
					continue;
				}

                if (parser.Peek() == '{')
                {
                    yield return new Token { Type = TokenType.OpeningCurlyBrace, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                    continue;
                }

                if (parser.Peek() == '}')
                {
                    yield return new Token { Type = TokenType.ClosingCurlyBrace, Start = parser.Position, Length = 1 };
                    parser.MoveAhead();
                    continue;
                }

				// Fallback for any other character, such as a lone '!', '@' or '#'. It yields a
				// one-character Unknown token, and the advance keeps the loop from stalling.
				yield return new Token { Type = TokenType.Unknown, Start = parser.Position, Length = 1 };

				parser.MoveAhead();
			}
		}

		/// <summary>
		/// Single-operator form used by the keyword checks; it applies the same boundary rule as
		/// the table.
		/// </summary>
		protected string PeekForOperatorOrNull(TextParser parser, string op)
		{
			return PeekForOperatorOrNull(parser, new [] { op });
		}

		/// <summary>
		/// Returns what PeekFirst finds at the cursor, without moving it. Matches that start with a
		/// letter are accepted only at the end of text or before a boundary character; symbolic
		/// ones such as "-&gt;" or "&lt;=" need no boundary.
		/// </summary>
		protected string PeekForOperatorOrNull(TextParser parser, IEnumerable<string> operators)
		{
			var result = parser.PeekFirst(operators);
            if (result != null && Char.IsLetter(result[0]))
            {
                // A word that ends exactly at the end of the text counts as complete.
                if (parser.IsPastEof(result.Length))
                {
                    return result;
                }

                // Accepted followers are whitespace, all three kinds of opening and closing
                // bracket, ';', ':', ',' and '<'. Anything else, such as a letter, digit, '_', '.'
                // or '=', rejects the match, so "ENDX" is not the END keyword.
                char afterNext = parser.Peek(result.Length);
                return Char.IsWhiteSpace(afterNext) || 
						afterNext == '(' || afterNext == '[' || afterNext == '{' ||
						afterNext == ';' || 
						afterNext == ':' || afterNext == ')' || afterNext == '}' || afterNext == ']' || afterNext == ',' || afterNext == '<'
						? result : null;
            }
		    
		    return result;
		}

		/// <summary>
		/// Returns the literal's length including both quotes, or -1 when the text ends or a '\r'
		/// comes before the closing quote. Example: for 'ab' it scans offsets 1 and 2, stops at
		/// offset 3 on the matching quote and returns 4.
		/// </summary>
		int ScanUntilStringLiteralEnd(TextParser parser)
		{
			var strChar = parser.Peek();
			var result = 1;
			while ((parser.Peek(result) != strChar) && (parser.Peek(result) != '\r') && (!parser.IsPastEof(result)))
			{
				result += 1;
			}

			if (parser.IsPastEof(result) || parser.Peek(result) == '\r')
				return -1;	// Not found...

			return result + 1;
		}

        /// <summary>
        /// Returns the length of the comment from the two slashes up to, but not including, the
        /// carriage return, line feed or end of text; "// x" gives 4.
        /// </summary>
        int ScanUntilInLineCommentEnd(TextParser parser)
        {
            var result = 2;
            while (parser.Peek(result) != '\r' && parser.Peek(result) != '\n' && !parser.IsPastEof(result))
            {
                result += 1;
            }

            return result;
        }

		/// <summary>
		/// Numeric characters and dots continue the literal, with no limit on how many dots appear.
		/// Example: for "3.14 x" it passes '.', '1' and '4', stops at the space and returns 4.
		/// </summary>
		int ScanUntilNumericLiteralEnd(TextParser parser)
		{
			var result = 1;
			while ((!parser.IsPastEof(result)) && Char.IsNumber(parser.Peek(result)) || parser.Peek(result) == '.') 
			{
				result += 1;
			}

			return result;
		}

		/// <summary>
		/// The caller has already checked the first character, so scanning starts at offset 1 and
		/// continues over letters, digits, '_' and '$'. Example: for "$row_1+" it stops at '+' and
		/// returns 6.
		/// </summary>
		int ScanUntilSymbolEnd(TextParser parser)
		{
			var result = 1;
			while ((!parser.IsPastEof(result)) && (Char.IsLetterOrDigit(parser.Peek(result)) || parser.Peek(result) == '_' || parser.Peek(result) == '$'))  
			{
				result += 1;
			}

			return result;
		}

		/// <summary>
		/// A token stores only offsets, so this must be given the same string the token was
		/// produced from.
		/// </summary>
		public string Extract(Token token, string expression)
		{
			return expression.Substring(token.Start, token.Length);
		}
	}
}
