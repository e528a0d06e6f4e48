/*
 * Wraps a lexed token list in a movable cursor. Create lexes the source, removes line-comment
 * tokens and leaves the cursor before the first token, so Read or ++ must be called before Current
 * or ExtractCurrent. While keyword suppression is set, Current, Next and the CurrentIs and NextIs
 * tests report the listed keyword types as plain symbols. Previous and the Extract methods always
 * use the stored tokens. Clone gives an independent cursor starting at the same position.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace ElbeRix.Framework.Parsing
{
	internal class TokenReader
	{
		readonly List<Token> tokens;
		readonly string source;
		/// <summary>
		/// -1 means before the first token; a value equal to tokens.Count means past the end, which
		/// Read reaches after the last token.
		/// </summary>
		int index = -1;
		/// <summary>
		/// Null means no suppression; otherwise, token types in this array are reported as Symbol.
		/// </summary>
		TokenType[] suppressedKeywords;

		public static TokenReader Create(string source)
		{
			return Create(source, true);
		}

		public static TokenReader Create(string source, bool alphaKeywords)
		{
            return new TokenReader(source, new Lexer().Tokenize(source, alphaKeywords));
		}

        public static TokenReader CreateAndRead(string source)
        {
            var result = TokenReader.Create(source);
            // ++ changes this same instance, so result now sits on the first token, or past the
            // end when the source has none.
            result++;
            return result;            
        }

		public static TokenReader operator++(TokenReader reader)
		{
			reader.Read();
			return reader;
		}

		public TokenReader(string source, IEnumerable<Token> tokens)
		{
			// Comments are removed here, so indexes, Previous and Next never land on them.
			this.tokens = tokens.Where(token => token.Type != TokenType.InLineComment).ToList();
			this.source = source;
		}

		public TokenReader Clone()
		{
			// Builds a new list from the same tokens and copies the position and the suppression
			// array reference, so moving the clone leaves this reader where it is.
			return new TokenReader(source, tokens).At(index).SuppressingKeywords(suppressedKeywords);
		}

		protected TokenReader At(int index)
		{
			this.index = index;
			return this;
		}

		public void Back(int count)
		{
			index -= count;
		}

		/// <summary>
		/// Returns false once the cursor has moved past the last token; each further call keeps
		/// increasing index.
		/// </summary>
		public bool Read()
		{
			index++;
			return index < tokens.Count;
		}

		public TokenReader SuppressingKeywords(params TokenType[] tokenTypes)
		{
			suppressedKeywords = tokenTypes; 
			return this;
		}

		public void UnsuppressKeywords()
		{
			suppressedKeywords = null;
		}

		/// <summary>
		/// Returns a new Symbol token with the same span instead of changing the stored one, so
		/// lifting suppression restores the keyword.
		/// </summary>
		private Token SuppressIfNeeded(Token token)
		{
			if (token == null)
			{
				return null;
			}

			if (suppressedKeywords != null && suppressedKeywords.Contains(token.Type))
			{
				return new Token {Start = token.Start, Type = TokenType.Symbol, Length = token.Length};
			}

			return token;
		}

        public Token Previous
        {
            get
            {
                if (index == -1)
                {
                    throw new InvalidOperationException("You must call Read() before accessing the value of the reader");
                }

                if (index == 0)
                {
                    throw new InvalidOperationException("You must call Read() at least twice before accessing the Previous property");
                }

                return tokens[index - 1];
            }
        }

		public Token Current
		{
			get
			{
				if (index == -1)
				{
					throw new InvalidOperationException("You must call Read() before accessing the value of the reader");
				}
                
                if (!IsAtEnd)
                {
                    return SuppressIfNeeded(tokens[index]);
                }

                return null;
			}
		}

		public bool CurrentIs(TokenType type)
		{
            // Before the first Read, IsAtEnd is false and Current throws.
            if (IsAtEnd)
            {
                return false;
            }

			return Current.Type == type;
		}

        public bool CurrentIsAny(params TokenType[] types)
        {
            if (IsAtEnd)
            {
                return false;
            }

            return types.Contains(Current.Type);
        }

		public Token Next
		{
			get
			{
			    if (!IsAtLast && !IsAtEnd)
			    {
                    return SuppressIfNeeded(tokens[index + 1]);
			    }

			    return null;
			}
		}

		public string ExtractCurrent()
		{
			if (index == -1)
			{
				throw new InvalidOperationException("You must call Read() before getting the current value of the reader");
			}

		    if (!IsAtEnd)
		    {
		        return source.Substring(tokens[index].Start, tokens[index].Length);
		    }

            return null;
		}

		public string ExtractNext()
		{
			if (Next == null)
			{
				throw new InvalidOperationException("No next node to extract");
			}
			return source.Substring(tokens[index + 1].Start, tokens[index + 1].Length);
		}

		public bool NextIs(TokenType type)
		{
			if (IsAtLast || IsAtEnd)
			{
				return false;
			}
			else
			{
				return Next.Type == type;
			}
		}

		public bool IsAtLast
		{
			get
			{
				return index == tokens.Count - 1;
			}
		}

		public bool IsAtEnd
		{
			get
			{
				return index >= tokens.Count;
			}
		}
	}
}
