using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Scripting.Compilation;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// A utility class that forward-iterates a token stream and
    /// exposes the current and next values of the stream, as well
    /// as the ability to extract the value from the string itself.
    /// </summary>
	internal class TokenReader
	{
		/// <summary>
		/// Inline comments are removed at construction, so indexes and Previous/Next never see
		/// them.
		/// </summary>
		private Tokenizer.Token[] tokens = null;
		private string source = null;

		/// <summary>
		/// -1 means Read has not been called yet; the first Read moves to token 0.
		/// </summary>
		private int index = -1;

		public TokenReader(string source, IEnumerable<Tokenizer.Token> tokens)
		{
			this.tokens = tokens.Where(token => token.Type != Tokenizer.TokenType.InLineComment).ToArray();
			this.source = source;
		}

		/// <summary>
		/// Moves the reader ahead 1 position
		/// </summary>
		/// <returns>True if it was successful, false if the end of the stream has been reached</returns>
		public bool Read()
		{
			// index keeps growing on every call, so IsAtEnd stays true once the end is reached.
			index++;
			return index < tokens.Length;
		}

		/// <summary>
		/// Gets the previous token in the stream
		/// </summary>
		public Tokenizer.Token Previous
		{
			get
			{
				if(index == -1)
					throw new InvalidOperationException("You must call Read() before accessing the value of the reader");

				if(index == 0)
					throw new InvalidOperationException("You must call Read() at least twice before accessing the Previous property");

				return tokens[index - 1];
			}
		}

		/// <summary>
		/// Gets the current token in the stream
		/// </summary>
		public Tokenizer.Token Current
		{
			get
			{
				if (index == -1)
					throw new InvalidOperationException("You must call Read() before accessing the value of the reader");

				if (IsAtEnd)
					return null;

				return tokens[index];
			}
		}

		public bool CurrentIs(Tokenizer.TokenType type)
		{
			if (IsAtEnd)
				return false;

			return Current.Type == type;
		}

		public bool CurrentIsAny(params Tokenizer.TokenType[] types)
		{
			if (IsAtEnd)
				return false;

			return types.Contains(Current.Type);
		}

		/// <summary>
		/// Peeks the next token in the stream
		/// </summary>
		public Tokenizer.Token Next
		{
			get
			{
				// Null on the last token or past the end, rather than throwing.
				if (IsAtLast || IsAtEnd)
					return null;

				return tokens[index + 1];
			}
		}

		/// <summary>
		/// Extracts the text value of the current token from the little expression string
		/// </summary>
		public string ExtractCurrent()
		{
			if (index == -1)
				throw new InvalidOperationException("You must call Read() before getting the current value of the reader");

			if (IsAtEnd)
				return null;

			return source.Substring(tokens[index].Start, tokens[index].Length);
		}

		/// <summary>
		/// Extracts the text of the next token from the source
		/// </summary>
		public string ExtractNext()
		{
			if (Next == null)
				throw new InvalidOperationException("No next node to extract");

			return source.Substring(tokens[index + 1].Start, tokens[index + 1].Length);
		}

		/// <summary>
		/// Determines if the next node is of the given type
		/// </summary>
		public bool NextIs(Tokenizer.TokenType type)
		{
			// Next returns null on the last token or past the end, so both are checked before the
			// dereference.
			if (IsAtLast || IsAtEnd)
				return false;

			return Next.Type == type;
		}

		/// <summary>
		/// Gets a range of tokens between the first and the last index
		/// </summary>
		public IEnumerable<Tokenizer.Token> Range(Tokenizer.Token first, Tokenizer.Token last)
		{
			if (first == null)
				throw new ArgumentNullException("first");
			if (last == null)
				throw new ArgumentNullException("last");
			// Contains relies on Token's default reference equality, matching IndexOfToken.
			if (!tokens.Contains(first) || !tokens.Contains(last))
				throw new ArgumentException("The given token is not a part of the token stream");

			int firstIndex = IndexOfToken(first);
			int lastIndex = IndexOfToken(last);

			// Reverse the iterator if the caller did them backwards
			if (firstIndex > lastIndex)
			{
				int temp = lastIndex;
				lastIndex = firstIndex;
				firstIndex = temp;
			}

			// Both ends are inclusive, so passing the same token twice yields that one token.
			for (int x = firstIndex; x <= lastIndex; x++) yield return tokens[x];
		}

		private int IndexOfToken(Tokenizer.Token token)
		{
			for (int x = 0; x < tokens.Length; x++)
				if (ReferenceEquals(tokens[x], token))
					return x;

			throw new ArgumentException("The given token is not a part of the token stream");
		}

		public bool IsAtLast
		{
			get { return index == tokens.Length - 1; }
		}

		public bool IsAtEnd
		{
			get { return index >= tokens.Length; }
		}
	}
}
