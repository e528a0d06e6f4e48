/*
 * Splits an expression string into a lazily produced sequence of typed tokens, each recording its
 * start offset and length in the source rather than its text. Tokenize walks a TextParser one
 * token at a time. After skipping whitespace it tries comments, string literals, numbers,
 * alphabetic keywords, single arithmetic signs, the operator table, identifiers and finally single
 * punctuation characters, and the first branch that matches emits a token and advances the parser.
 * The scanning helpers only peek ahead and return a length, leaving the move to the caller.
 * Extract turns a token back into text and needs the same string that was tokenized.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Parsing
{
	/// <summary>
	/// Holds no per-instance fields, so one instance can tokenize any number of strings, and the
	/// static helpers simply create a throwaway instance.
	/// </summary>
	public class Lexer
	{
		/// <summary>
		/// Consulted only after the keyword and single-sign branches. Its alphabetic entries (AND,
		/// OR, NOT, IN, MOD, LIKE) are matched even when recognizeAlphaKeywords is false, and like
		/// keywords they count only when followed by a delimiter. Two-character forms such as
		/// "&lt;=" are listed ahead of their one-character prefixes.
		/// </summary>
		private static string[] operators = new string[17]
		{
			"<=",
			">=",
			"<",
			">",
			"+",
			"-",
			"*",
			"/",
			"!=",
			"=",
			"&",
			"AND",
			"OR",
			"NOT",
			"IN",
			"MOD",
			"LIKE"
		};

		/// <summary>
		/// Creates a fresh Lexer per call; the returned sequence is still lazy and is only scanned
		/// when enumerated.
		/// </summary>
		public static IEnumerable<Token> TokenizeText(string expression, bool recognizeAlphaKeywords)
		{
			Lexer lexer = new Lexer();
			return lexer.Tokenize(expression, recognizeAlphaKeywords);
		}

		public static IEnumerable<Token> TokenizeText(string expression)
		{
			return TokenizeText(expression, true);
		}

		/// <summary>
		/// Defaults to recognizing alphabetic keywords, as the static overload does.
		/// </summary>
		public IEnumerable<Token> Tokenize(string expression)
		{
			return Tokenize(expression, true);
		}

		/// <summary>
		/// Because this is an iterator, nothing is scanned until the result is enumerated, and each
		/// new enumeration builds its own TextParser and lexes from the start. Every token's Start
		/// is read before the parser moves, so it is the offset of the token's first character in
		/// expression.
		/// </summary>
		public IEnumerable<Token> Tokenize(string expression, bool recognizeAlphaKeywords)
		{
			TextParser parser = new TextParser(expression);
			while (!parser.EndOfText)
			{
				// Whitespace never produces a token. The second end check stops trailing
				// whitespace from reaching the branches below, which would otherwise peek at the
				// end of the text.
				parser.MovePastWhitespace();
				if (parser.EndOfText)
				{
					break;
				}
				string keyword = "";
				// Tested before the operator table so that "//" is never read as two "/"
				// operators.
				if (parser.PeekString(2) == "//")
				{
					int length = ScanUntilInLineCommentEnd(parser);
					yield return new Token
					{
						Type = TokenType.InLineComment,
						Start = parser.Position,
						Length = length
					};
					// Advancing by the comment length leaves the parser on the line break, which
					// the next iteration handles.
					parser.MoveAhead(length);
					continue;
				}
				if ((parser.Peek() == '\'') || (parser.Peek() == '"'))
				{
					int literalLength = ScanUntilStringLiteralEnd(parser);
					// An unterminated literal takes the rest of the expression as one token, and
					// the break ends the enumeration. Nothing after an unclosed quote is lexed,
					// even on later lines.
					if (literalLength == -1)
					{
						yield return new Token
						{
							Type = TokenType.UnfinishedStringLiteral,
							Start = parser.Position,
							Length = expression.Length - parser.Position
						};
						break;
					}
					yield return new Token
					{
						Type = TokenType.StringLiteral,
						Start = parser.Position,
						Length = literalLength
					};
					parser.MoveAhead(literalLength);
					continue;
				}
				// Only the first character has to be a digit, so a leading sign is a separate
				// token: "-5" yields Minus and then NumberLiteral.
				if (char.IsNumber(parser.Peek()))
				{
					int length = ScanUntilNumericLiteralEnd(parser);
					yield return new Token
					{
						Type = TokenType.NumberLiteral,
						Start = parser.Position,
						Length = length
					};
					parser.MoveAhead(length);
					continue;
				}
				// Keyword branches run only when recognizeAlphaKeywords is true; otherwise words
				// such as WHERE fall through to Symbol. Because PeekForOperatorOrNull demands a
				// delimiter after a word, a shorter keyword tested first cannot take a longer
				// word. On "DONE" the "DO" check fails because 'N' follows, and "ASC" is tried
				// before "AS".
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "WHERE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Where,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "TYPE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Type,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "ORDER")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Order,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "BY")) != null)
				{
					yield return new Token
					{
						Type = TokenType.By,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "ASC")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Ascending,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "DESC")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Descending,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "TABLE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Table,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "EXCEPT")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Except,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "WITH")) != null)
				{
					yield return new Token
					{
						Type = TokenType.With,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "MAP")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Map,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "CASE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Case,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "WHEN")) != null)
				{
					yield return new Token
					{
						Type = TokenType.When,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "THEN")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Then,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "IF")) != null)
				{
					yield return new Token
					{
						Type = TokenType.If,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "ELSEIF")) != null)
				{
					yield return new Token
					{
						Type = TokenType.ElseIf,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				// A RETURN directly after a dot is not a keyword. Peek(-1) reads the character
				// before the current position, so in "x.RETURN" the word falls through and becomes
				// a Symbol.
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "RETURN")) != null && parser.Peek(-1) != '.')
				{
					yield return new Token
					{
						Type = TokenType.Return,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "BREAK")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Break,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "CONTINUE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Continue,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "ELSE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Else,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "END")) != null)
				{
					yield return new Token
					{
						Type = TokenType.End,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "LET")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Let,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "SET")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Set,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "EXEC")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Call,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "FOR")) != null)
				{
					yield return new Token
					{
						Type = TokenType.For,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "OF")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Of,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "DO")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Do,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "DONE")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Done,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "ERROR")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Error,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				// FUNCTION is tried before FUN. Both give a Function token whose length is that of
				// whichever spelling matched, 8 or 3.
				if (recognizeAlphaKeywords && ((keyword = PeekForOperatorOrNull(parser, "FUNCTION")) != null || (keyword = PeekForOperatorOrNull(parser, "FUN")) != null))
				{
					yield return new Token
					{
						Type = TokenType.Function,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "AS")) != null)
				{
					yield return new Token
					{
						Type = TokenType.As,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				// Arrows start with a non-letter, so no delimiter check applies to them. With
				// recognizeAlphaKeywords false they are not recognized here and fall through to
				// the single-character branches below.
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "->")) != null)
				{
					yield return new Token
					{
						Type = TokenType.ThinArrow,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				if (recognizeAlphaKeywords && (keyword = PeekForOperatorOrNull(parser, "=>")) != null)
				{
					yield return new Token
					{
						Type = TokenType.Lambda,
						Start = parser.Position,
						Length = keyword.Length
					};
					parser.MoveAhead(keyword.Length);
					continue;
				}
				// A single '-', '+', '*' or '=' is caught here, ahead of the operator table, and
				// each gets its own token type instead of BinaryOperator. "<=", ">=" and "!="
				// begin with other characters and still reach the table.
				if (parser.Peek() == '-')
				{
					yield return new Token
					{
						Type = TokenType.Minus,
						Start = parser.Position,
						Length = 1
					};
					parser.MoveAhead();
					continue;
				}
				if (parser.Peek() == '+')
				{
					yield return new Token
					{
						Type = TokenType.Plus,
						Start = parser.Position,
						Length = 1
					};
					parser.MoveAhead();
					continue;
				}
				if (parser.Peek() == '*')
				{
					yield return new Token
					{
						Type = TokenType.Times,
						Start = parser.Position,
						Length = 1
					};
					parser.MoveAhead();
					continue;
				}
				if (parser.Peek() == '=')
				{
					yield return new Token
					{
						Type = TokenType.Equals,
						Start = parser.Position,
						Length = 1
					};
					parser.MoveAhead();
					continue;
				}
				// Any non-null result is a table entry. An alphabetic entry has already passed the
				// delimiter check inside PeekForOperatorOrNull.
				if ((keyword = PeekForOperatorOrNull(parser, operators)) != null)
				{
					// ToUpper makes the NOT test independent of the case of the matched text.
					if (keyword.ToUpper().Equals("NOT"))
					{
						yield return new Token
						{
							Type = TokenType.UnaryOperator,
							Start = parser.Position,
							Length = keyword.Length
						};
					}
					else if (keyword == "<")
					{
						yield return new Token
						{
							Type = TokenType.LessThan,
							Start = parser.Position,
							Length = 1
						};
					}
					else if (keyword == ">")
					{
						yield return new Token
						{
							Type = TokenType.GreaterThan,
							Start = parser.Position,
							Length = 1
						};
					}
					else
					{
						yield return new Token
						{
							Type = TokenType.BinaryOperator,
							Start = parser.Position,
							Length = keyword.Length
						};
					}
					// The shared advance uses the matched length, for example 2 for "<=" or 4 for
					// "LIKE".
					parser.MoveAhead(keyword.Length);
					continue;
				}
				// An identifier may begin with a letter, '_' or '$' but not a digit, since digits
				// were claimed by the number branch. ScanUntilSymbolEnd then accepts digits too,
				// so "x_1$y" is one Symbol of length 5.
				if (char.IsLetter(parser.Peek()) || parser.Peek() == '_' || parser.Peek() == '$')
				{
					int length = ScanUntilSymbolEnd(parser);
					yield return new Token
					{
						Type = TokenType.Symbol,
						Start = parser.Position,
						Length = length
					};
					parser.MoveAhead(length);
					continue;
				}
				// The remaining characters become one-character tokens. These branches have no
				// continue and share the single advance at the end of the loop.
				if (parser.Peek() == '.')
				{
					yield return new Token
					{
						Type = TokenType.Dot,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == '|')
				{
					yield return new Token
					{
						Type = TokenType.Pipe,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == '?')
				{
					yield return new Token
					{
						Type = TokenType.QuestionMark,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == ':')
				{
					yield return new Token
					{
						Type = TokenType.Colon,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == ';')
				{
					yield return new Token
					{
						Type = TokenType.Semicolon,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == ',')
				{
					yield return new Token
					{
						Type = TokenType.Comma,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == '(')
				{
					yield return new Token
					{
						Type = TokenType.OpeningParanthesis,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == ')')
				{
					yield return new Token
					{
						Type = TokenType.ClosingParanthesis,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == '[')
				{
					yield return new Token
					{
						Type = TokenType.OpeningBrace,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == ']')
				{
					yield return new Token
					{
						Type = TokenType.ClosingBrace,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == '{')
				{
					yield return new Token
					{
						Type = TokenType.OpeningCurlyBrace,
						Start = parser.Position,
						Length = 1
					};
				}
				else if (parser.Peek() == '}')
				{
					yield return new Token
					{
						Type = TokenType.ClosingCurlyBrace,
						Start = parser.Position,
						Length = 1
					};
				}
				else
				{
					// Any character not matched above still becomes a one-character Unknown token,
					// so every iteration either consumes input or ends the loop.
					yield return new Token
					{
						Type = TokenType.Unknown,
						Start = parser.Position,
						Length = 1
					};
				}
				parser.MoveAhead();
			}
		}

		/// <summary>
		/// Wraps one word in an array so that keywords go through the same boundary rule as the
		/// operator table.
		/// </summary>
		protected string PeekForOperatorOrNull(TextParser parser, string op)
		{
			return PeekForOperatorOrNull(parser, (IEnumerable<string>)new string[1]
			{
				op
			});
		}

		/// <summary>
		/// Returns the matched text or null. A match beginning with a letter counts only when it
		/// ends the text or is followed by whitespace or one of ( [ { ; : ) } ] , &lt;. So "INDEX"
		/// is not read as "IN", and "ORDER" is not read as "OR". Other characters, including '.',
		/// '=' and '+', do not end a word here. A match starting with a non-letter, such as "&lt;="
		/// or "-&gt;", is returned without any check.
		/// </summary>
		protected string PeekForOperatorOrNull(TextParser parser, IEnumerable<string> operators)
		{
			string text = parser.PeekFirst(operators);
			if (text != null && char.IsLetter(text[0]))
			{
				// A word ending exactly at the end of text is accepted. Testing this first keeps
				// the following Peek from reading past the last character.
				if (parser.IsPastEof(text.Length))
				{
					return text;
				}
				char c = parser.Peek(text.Length);
				if (char.IsWhiteSpace(c) || c == '(' || c == '[' || c == '{' || c == ';' || c == ':' || c == ')' || c == '}' || c == ']' || c == ',' || c == '<')
				{
					return text;
				}
				return null;
			}
			return text;
		}

		/// <summary>
		/// Returns the literal length including both quotes, or -1 if the end of text or '\r' comes first.
		/// The closing quote must match the opening one, so 'a"b' is one literal of length 5. There
		/// is no escape character.
		/// </summary>
		private int ScanUntilStringLiteralEnd(TextParser parser)
		{
			// c is the opening quote, which is the only character that can close the literal.
			// Scanning starts at offset 1, just past it.
			char c = parser.Peek();
			int num = 1;
			// The loop stops on the matching quote, on '\r', or past the end of text. A '\n' on
			// its own does not stop it.
			while (parser.Peek(num) != c && parser.Peek(num) != '\r' && !parser.IsPastEof(num))
			{
				num++;
			}
			if (parser.IsPastEof(num) || parser.Peek(num) == '\r')
			{
				return -1;
			}
			// Adds one so the closing quote is counted. For 'ab' the loop stops at num 3 and the
			// length is 4.
			return num + 1;
		}

		/// <summary>
		/// The length counts the two slashes and runs up to, but not including, '\r', '\n' or the
		/// end of text.
		/// </summary>
		private int ScanUntilInLineCommentEnd(TextParser parser)
		{
			// Starts at 2 to step over the slashes. For "// hi" at the end of text, the loop stops
			// at num 5, the comment's full length.
			int num = 2;
			while (parser.Peek(num) != '\r' && parser.Peek(num) != '\n' && !parser.IsPastEof(num))
			{
				num++;
			}
			return num;
		}

		private int ScanUntilNumericLiteralEnd(TextParser parser)
		{
			int num;
			// The caller has already checked the first digit. The loop then accepts further digits
			// and any '.', so "12.5+" gives length 4 and "1.2.3" stays one token of length 5.
			for (num = 1; (!parser.IsPastEof(num) && char.IsNumber(parser.Peek(num))) || parser.Peek(num) == '.'; num++)
			{
			}
			return num;
		}

		private int ScanUntilSymbolEnd(TextParser parser)
		{
			int num;
			// Stops at the first character that is not a letter, digit, '_' or '$', or at the end
			// of text. The result is at least 1 because the caller has already checked the first
			// character.
			for (num = 1; !parser.IsPastEof(num) && ((char.IsLetterOrDigit(parser.Peek(num)) || parser.Peek(num) == '_') || parser.Peek(num) == '$'); num++)
			{
			}
			return num;
		}

		/// <summary>
		/// Takes a Substring at the token's offsets, so expression must be the string the token
		/// came from. Another string can give the wrong text or throw ArgumentOutOfRangeException.
		/// </summary>
		public string Extract(Token token, string expression)
		{
			return expression.Substring(token.Start, token.Length);
		}
	}
}
