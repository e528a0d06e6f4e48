/*
 * Wraps the tokens produced from a source string in a forward cursor for a hand-written parser.
 * Inline comments are dropped when the list is built, and the cursor starts before the first
 * token, so Read or the ++ operator must run before Current or ExtractCurrent is used. Next looks
 * one token ahead, and Back or a Clone taken beforehand lets the parser step back. A set of
 * suppressed token types can be switched on so that those tokens appear as Symbol, which lets a
 * keyword be parsed as a plain name while its text still comes from the source span.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ElbeRix.Flow.Engine.Scripting
{
	public class TokenReader
	{
		private readonly List<Tokenizer.Token> tokens;
		private readonly string source;

		/// <summary>
		/// A value of -1 means nothing has been read yet, and tokens.Count or more means the cursor
		/// is past the end.
		/// </summary>
		private int index = -1;
		private Tokenizer.TokenType[] suppressedKeywords;

		public static TokenReader Create(string source)
		{
			return new TokenReader(source, new Tokenizer().Tokenize(source));
		}
		public static TokenReader CreateAndRead(string source)
		{
			var reader = Create(source);
			// Moves the new reader onto the first token, so Current can be used right away; on a
			// source with no tokens it is already at the end.
			return ++reader;
		}
		/// <summary>
		/// Changes and returns the same instance, so reader++ on a method parameter also advances
		/// the caller's reader.
		/// </summary>
		public static TokenReader operator ++(TokenReader reader) 
		{ 
			reader.Read();
			return reader;
		}
		public TokenReader(string source, IEnumerable<Tokenizer.Token> tokens)
		{
			this.tokens = tokens.Where(token => token.Type != Tokenizer.TokenType.InLineComment).ToList();
			this.source = source;
		}
		public TokenReader Clone()
		{
			// The new reader copies the token list again and takes over both the position and the
			// suppression set, so moving it leaves this reader where it is.
			return new TokenReader(source, tokens).At(index).SuppressingKeywords(suppressedKeywords);
		}
		protected TokenReader At(int index)
		{
			this.index = index;
			return this;
		}
		public void Back(int count)
		{
			// Nothing limits the result here; Previous, Current and Next all assume the index
			// stays between -1 and the end.
			index -= count;
		}
		public bool Read()
		{
			index++;
			return index < tokens.Count;
		}
		public TokenReader SuppressingKeywords(params Tokenizer.TokenType[] tokenTypes)
		{
			suppressedKeywords = tokenTypes;
			return this;
		}
		public void UnsuppressKeywords()
		{
			suppressedKeywords = null;
		}
		/// <summary>
		/// Builds a new Symbol token with the same span instead of changing the stored token, so
		/// clones and later reads without suppression still see the real type.
		/// </summary>
		private Tokenizer.Token SuppressIfNeeded(Tokenizer.Token token)
		{
			if (token == null) return null;

			if (suppressedKeywords!=null && suppressedKeywords.Contains(token.Type))
			{
				return new Tokenizer.Token
				       	{
							Start = token.Start,
							Type = Tokenizer.TokenType.Symbol,
							Length = token.Length
				       	};
			}
			return token;
		}
		public Tokenizer.Token Previous
		{
			get
			{
				if (index == -1) throw new InvalidOperationException("You must call Read() before accessing the value of the reader");
				if (index == 0) throw new InvalidOperationException("You must call Read() at least twice before accessing the Previous property");
				// The token is returned as stored, without keyword suppression.
				return tokens[index-1];
			}
		}
		public Tokenizer.Token Current
		{
			get
			{
				if (index == -1) throw new InvalidOperationException("You must call Read() before accessing the value of the reader");
				return IsAtEnd ? null : SuppressIfNeeded(tokens[index]);
			}
		}
		public bool CurrentIs(Tokenizer.TokenType type)
		{
			if (IsAtEnd) return false;
			return Current.Type == type;
		}
		public bool CurrentIsAny(params Tokenizer.TokenType[] types)
		{
			if (IsAtEnd) return false;
			return types.Contains(Current.Type);
		}
		public Tokenizer.Token Next
		{
			get
			{
				if (IsAtLast || IsAtEnd) return null;
				return SuppressIfNeeded(tokens[index + 1]);
			}
		}
		public string ExtractCurrent()
		{
			if (index == -1) throw new InvalidOperationException("You must call Read() before getting the current value of the reader");
			// The text comes from the stored token's span, so suppression never changes it.
			return IsAtEnd ? null : source.Substring(tokens[index].Start, tokens[index].Length);
		}
		public string ExtractNext()
		{
			if (Next == null) throw new InvalidOperationException("No next node to extract");
			return source.Substring(tokens[index + 1].Start, tokens[index + 1].Length);
		}
		public bool NextIs(Tokenizer.TokenType type)
		{
			// Next is null on the last position and past the end, so both are excluded.
			if (IsAtLast || IsAtEnd) return false;
			return Next.Type == type;
		}
		public bool IsAtLast
		{
			get
			{
				// On an empty token list this is already true at index -1.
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
