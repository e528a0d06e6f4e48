using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting.Compilation
{
	/// <summary>
	/// Maps a given string expression to a list of tokens, each one representing
	/// a keyword, number literal, string literal, typesafe enum literal, etc. The tokenizer
	/// doesn't understand the order of the given tokens or it's grammatical correctness, nor
	/// does it understand the semantic value of variables used in the expression string.
	/// 
	/// When the tokenizer encounters a part of the string that it doesn't understand, it will
	/// just emit the token type Unknown and continue scanning. The remaining understanding of the
	/// token stream is left to the Parser.
	/// 
	/// Also note that the tokenizer does not perform a lot of allocations and is quite effecient in 
	/// how it is created, since the tokens are returned as an IEnumerable<Token>.
	/// </summary>
	public class Tokenizer
	{
		/// <summary>
		/// A token holds only a position and a type, never the text; use Extract with the same
		/// expression string to get the lexeme.
		/// </summary>
		public class Token
		{
			static Token()
			{
				// Every token type except Symbol and Unknown counts as reserved, so any keyword,
				// literal or punctuation type added to the enum becomes reserved automatically.
				ReservedTokenTypes = Enum.GetValues(typeof(TokenType)).Cast<TokenType>().Where(p => p != TokenType.Symbol && p != TokenType.Unknown).ToList();
			}

			private static List<TokenType> ReservedTokenTypes { get; set; }

			/// <summary>
			/// Start position in the expression
			/// </summary>
			public int Start { get; set; }
			/// <summary>
			/// Length of the token
			/// </summary>
			public int Length { get; set; }
			/// <summary>
			/// Readonly end of the token
			/// </summary>
			public int End { get { return Start + Length; } }
			/// <summary>
			/// The type of token
			/// </summary>
			public TokenType Type { get; set; }

			public override string ToString()
			{
				return String.Format("{0} ({1}, {2})", Type, Start, Length);
			}

			public bool IsReservedTokenType { get { return ReservedTokenTypes.Contains(Type); } }
		}

		public enum TokenType
		{
			Unknown = 0,
			Symbol = 1,
			OpeningParanthesis = 2,
			ClosingParanthesis = 3,
			StringLiteral = 4,
			UnfinishedStringLiteral = 5,
			NumberLiteral = 6,
			BinaryOperator = 7,
			UnaryOperator = 8,
			Minus = 9,
			OpeningBrace = 10,
			ClosingBrace = 11,
			OpeningCurlyBrace = 12,
			ClosingCurlyBrace = 13,
			Colon = 14,
			Semicolon = 15,
			Comma = 16,
			Dot = 17,
			Where = 18,
			Except = 19,
			With = 20,
			Case = 21,
			When = 22,
			Then = 23,
			Else = 24,
			Table = 25,
			Let = 26,
			Set = 27,
			If = 28,
			ElseIf = 29,
			End = 30,
			Return = 31,
			Break = 32,
			Continue = 33,
			Error = 34,
			Call = 35,
			For = 36,
			Of = 37,
			Do = 38,
			Done = 39,
			Lambda = 40,
			Function = 41,
			As = 42,
			Map = 43,
			Order = 44,
			By = 45,
			Ascending = 46,
			Descending = 47,
			InLineComment = 48
		}

		/// <summary>
		/// A list of operators that are ordered by the length of the operator string.
		/// </summary>
		static string[] operators = new[] { "<=", ">=", "<", ">", "+", "-", "*", "/", "!=", "=", "&", "AND", "OR", "NOT", "IN", "MOD" };

		/// <summary>
		/// Tokens are produced lazily, so the expression is scanned again each time the result is
		/// enumerated.
		/// </summary>
		public IEnumerable<Token> Tokenize(string expression)
		{
			var parser = new TextParser(expression);

			while (!parser.EndOfText)
			{
				parser.MovePastWhitespace();

				if (parser.EndOfText)
					break;

				var lexeme = "";

				// Comments are checked before operators so that "//" is not read as two "/"
				// operators.
				if (parser.PeekString(2) == "//")
				{
					var length = ScanUntilInLineCommentEnd(parser);

					yield return new Token { Type = TokenType.InLineComment, Start = parser.Position, Length = length };
					parser.MoveAhead(length);
				}
				// Single quote or double quote
				else if (parser.Peek() == '\'' || parser.Peek() == '"')
				{
					var length = ScanUntilStringLiteralEnd(parser);

					// An unclosed quote swallows the rest of the expression into one
					// UnfinishedStringLiteral token and ends tokenizing.
					if (length == -1)
					{
						yield return new Token { Type = TokenType.UnfinishedStringLiteral, Start = parser.Position, Length = expression.Length - parser.Position };

						break;
					}

					yield return new Token { Type = TokenType.StringLiteral, Start = parser.Position, Length = length };
					parser.MoveAhead(length);
				}
				// Valid number
				else if (Char.IsNumber(parser.Peek()))
				{
					var length = ScanUntilNumericLiteralEnd(parser);

					yield return new Token { Type = TokenType.NumberLiteral, Start = parser.Position, Length = length };
					parser.MoveAhead(length);
				}
				// Where keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "WHERE")) != null)
				{
					yield return new Token { Type = TokenType.Where, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Order keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "ORDER")) != null)
				{
					yield return new Token { Type = TokenType.Order, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// By keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "BY")) != null)
				{
					yield return new Token { Type = TokenType.By, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Ascending keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "ASC")) != null)
				{
					yield return new Token { Type = TokenType.Ascending, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Descending keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "DESC")) != null)
				{
					yield return new Token { Type = TokenType.Descending, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Table keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "TABLE")) != null)
				{
					yield return new Token { Type = TokenType.Table, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Except keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "EXCEPT")) != null)
				{
					yield return new Token { Type = TokenType.Except, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// With keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "WITH")) != null)
				{
					yield return new Token { Type = TokenType.With, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Map keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "MAP")) != null)
				{
					yield return new Token { Type = TokenType.Map, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Case keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "CASE")) != null)
				{
					yield return new Token { Type = TokenType.Case, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// When keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "WHEN")) != null)
				{
					yield return new Token { Type = TokenType.When, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Then keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "THEN")) != null)
				{
					yield return new Token { Type = TokenType.Then, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// If keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "IF")) != null)
				{
					yield return new Token { Type = TokenType.If, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// ElseIf keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "ELSEIF")) != null)
				{
					yield return new Token { Type = TokenType.ElseIf, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Return keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "RETURN")) != null && parser.Peek(-1) != '.')
				{
					yield return new Token { Type = TokenType.Return, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Break keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "BREAK")) != null)
				{
					yield return new Token { Type = TokenType.Break, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Continue keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "CONTINUE")) != null)
				{
					yield return new Token { Type = TokenType.Continue, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Else keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "ELSE")) != null)
				{
					yield return new Token { Type = TokenType.Else, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// End keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "END")) != null)
				{
					yield return new Token { Type = TokenType.End, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Let keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "LET")) != null)
				{
					yield return new Token { Type = TokenType.Let, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Set keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "SET")) != null)
				{
					yield return new Token { Type = TokenType.Set, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Call keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "EXEC")) != null)
				{
					yield return new Token { Type = TokenType.Call, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// For keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "FOR")) != null)
				{
					yield return new Token { Type = TokenType.For, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Of keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "OF")) != null)
				{
					yield return new Token { Type = TokenType.Of, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Do keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "DO")) != null)
				{
					yield return new Token { Type = TokenType.Do, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Done keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "DONE")) != null)
				{
					yield return new Token { Type = TokenType.Done, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Error keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "ERROR")) != null)
				{
					yield return new Token { Type = TokenType.Error, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Function keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "FUNCTION")) != null)
				{
					yield return new Token { Type = TokenType.Function, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Fun keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "FUN")) != null)
				{
					yield return new Token { Type = TokenType.Function, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// As keyword
				else if ((lexeme = PeekForOperatorOrNull(parser, "AS")) != null)
				{
					yield return new Token { Type = TokenType.As, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Lambda operator
				else if ((lexeme = PeekForOperatorOrNull(parser, "=>")) != null)
				{
					yield return new Token { Type = TokenType.Lambda, Start = parser.Position, Length = lexeme.Length };
					parser.MoveAhead(lexeme.Length);
				}
				// Minus type: binary operator or unary operator
				else if (parser.Peek() == '-')
				{
					yield return new Token { Type = TokenType.Minus, Start = parser.Position, Length = 1 };
					parser.MoveAhead();
				}
				// Operator
				else if ((lexeme = PeekForOperatorOrNull(parser, operators)) != null)
				{
					// NOT is the only unary word operator; every other match in the list is
					// emitted as binary.
					if (lexeme.ToUpper().Equals("NOT"))
						yield return new Token { Type = TokenType.UnaryOperator, Start = parser.Position, Length = lexeme.Length };
					else
						yield return new Token { Type = TokenType.BinaryOperator, Start = parser.Position, Length = lexeme.Length };

					parser.MoveAhead(lexeme.Length);
				}
				// Beginning of a symbol
				else if (Char.IsLetter(parser.Peek()) || parser.Peek() == '_')
				{
					var length = ScanUntilSymbolEnd(parser);

					yield return new Token { Type = TokenType.Symbol, Start = parser.Position, Length = length };
					parser.MoveAhead(length);
				}
				else
				{
					if (parser.Peek() == '.')
						yield return new Token { Type = TokenType.Dot, Start = parser.Position, Length = 1 };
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

					parser.MoveAhead();
				}
			}
		}

		protected string PeekForOperatorOrNull(TextParser parser, string op)
		{
			return PeekForOperatorOrNull(parser, new[] { op });
		}

		/// <summary>
		/// Returns the matched text, or null when nothing matches or a word operator runs straight
		/// into further text.
		/// </summary>
		protected string PeekForOperatorOrNull(TextParser parser, IEnumerable<string> operators)
		{
			var op = parser.PeekFirst(operators);

			// Operators that are words should be sure that the next character is
			// whitespace or "(" or "[". E.g., OR... we don't want the token "ORbanana" to be interpreted
			// as an "OR" operator followed by symbol token of "banana". Checks if it's a letter, and
			// covers all bases if the next value is past EOF
			if (op != null && Char.IsLetter(op[0]))
			{
				if (parser.IsPastEof(op.Length))
					return op;

				var ch = parser.Peek(op.Length);

				// A dot, quote, operator character or underscore after a word is not accepted as a
				// boundary, so "AND.x" is not read as AND.
				if (Char.IsWhiteSpace(ch) || ch == '(' || ch == '[' || ch == '{' || ch == ';' || ch == ':' || ch == ')' || ch == '}' || ch == ']' || ch == ',')
					return op;

				return null;
			}

			return op;
		}

		/// <summary>
		/// Returns the literal's length including both quotes, for example 7 for 'hello', or -1
		/// when no matching quote is found. The closing quote must be the same kind as the opening
		/// one, and there is no escape sequence.
		/// </summary>
		private int ScanUntilStringLiteralEnd(TextParser parser)
		{
			// Gather any valid characters that we care about
			var ch = parser.Peek();

			// Watch for input where the end of the string is never reached deliberately
			var move = 1;
			for (; parser.Peek(move) != ch && !parser.IsPastEof(move); move++) { }

			if (parser.IsPastEof(move))
				return -1;

			return move + 1;
		}

		/// <summary>
		/// Scans from just past "//" up to a carriage return, line feed or end of text; the returned
		/// length does not include the '\r' or '\n'.
		/// </summary>
		private int ScanUntilInLineCommentEnd(TextParser parser)
		{
			var move = 2;
			while (parser.Peek(move) != '\r' && parser.Peek(move) != '\n' && !parser.IsPastEof(move))
				move++;

			return move;
		}

		/// <summary>
		/// Digits and dots are consumed together, so "1.2.3" becomes a single NumberLiteral token.
		/// </summary>
		private int ScanUntilNumericLiteralEnd(TextParser parser)
		{
			int move = 1;

			while ((!parser.IsPastEof(move) && Char.IsNumber(parser.Peek(move))) || parser.Peek(move) == '.')
				move++;

			return move;
		}

		/// <summary>
		/// Starts at 1 because the caller has already seen a letter or underscore at the current
		/// position.
		/// </summary>
		private int ScanUntilSymbolEnd(TextParser parser)
		{
			int move = 1;

			// Symbols can be alpha, numeric, or an underscore.
			while (!parser.IsPastEof(move) && (Char.IsLetterOrDigit(parser.Peek(move)) || parser.Peek(move) == '_'))
				move++;

			return move;
		}

		public string Extract(Token token, string expression)
		{
			return expression.Substring(token.Start, token.Length);
		}
	}
}
