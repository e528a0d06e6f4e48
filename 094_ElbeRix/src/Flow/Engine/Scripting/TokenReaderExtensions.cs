/*
 * Adds parser helpers on top of TokenReader that check the current token's type or text and throw
 * SyntaxException on a mismatch, plus a lookahead that does not consume tokens.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation;


namespace ElbeRix.Flow.Engine.Scripting
{
	public static class TokenReaderExtensions
	{
		public static void ExpectAndRead(this TokenReader reader, Tokenizer.TokenType type)
		{
			reader.Expect( type);
			reader.Read();		
		}
		public static void Expect(this TokenReader reader, Tokenizer.TokenType type)
		{
			if (!reader.CurrentIs(type))
				throw new SyntaxException(string.Format("Expected a {0}.", type));
		}
		public static string ExtractCurrent(this TokenReader reader, Tokenizer.TokenType expectedType)
		{
			reader.Expect(expectedType);
			return reader.ExtractCurrent();
		}
		public static string ExtractCurrentAndRead(this TokenReader reader)
		{
			var result = reader.ExtractCurrent();
			// The caller's reader advances as well, because ++ changes the shared instance.
			reader++;
			return result;
		}
		public static IEnumerable<Tokenizer.Token> PeekUntil(this TokenReader reader, Func<Tokenizer.Token, bool> until)
		{
			// This runs on the first MoveNext, so the copy takes whatever position the reader has
			// when enumeration starts, and the original never moves. For example, with the reader
			// on a in a, b, c and until matching c, it yields a and b.
			reader = reader.Clone();
			while (true)
			{
				if (until(reader.Current)) yield break;

				yield return reader.Current;

				reader++;
				if (reader.IsAtEnd) yield break;
			}			
		}
		public static void Expect(this TokenReader reader, Tokenizer.TokenType type, string value)
		{
			reader.Expect(type);
			if (reader.ExtractCurrent() != value) throw new SyntaxException(string.Format("Expected '{0}'.", value));
		}
	}
}
