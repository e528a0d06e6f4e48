/*
 * Parsing helpers on TokenReader that check the current token's type, and optionally its text,
 * throw ParserException on a mismatch, and move the cursor forward.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Parsing
{
    internal static class TokenReaderExtensions
    {
        public static void ExpectAndRead(this TokenReader reader, TokenType type)
        {
            reader.Expect(type);
            reader.Read();
        }

        public static void Expect(this TokenReader reader, TokenType type)
        {
            if (!reader.CurrentIs(type))
                throw new ParserException(String.Format("Expected a {0}.", type));
        }

        public static string ExtractCurrent(this TokenReader reader, TokenType expectedType)
        {
            reader.Expect(expectedType);
            return reader.ExtractCurrent();
        }

        public static String ExtractCurrentAndRead(this TokenReader reader)
        {
            var val = reader.ExtractCurrent();
            // The text is taken before the move, so the value belongs to the token just left.
            reader++;
            return val;
        }

        /// <summary>
        /// Lazy: the reader advances only as the sequence is enumerated, and it stops either at the
        /// end or on the first token that matches until, which stays current and is not yielded.
        /// </summary>
        public static IEnumerable<Token> PeekUntil(this TokenReader reader, Func<Token, bool> until)
        {
            while (!reader.IsAtEnd)
            {
                if (until(reader.Current))
                    yield break;

                yield return reader.Current;
                reader++;
            }
        }

        public static void Expect(this TokenReader reader, TokenType type, string value)
        {
            reader.Expect(type);

            // Compares the exact source text, e.g. expecting "if" fails on "If".
            if (reader.ExtractCurrent() != value)
                throw new ParserException(String.Format("Expected '{0}'.", value));
        }
    }
}
