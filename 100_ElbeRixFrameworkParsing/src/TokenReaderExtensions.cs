using System.Collections.Generic;
using System;

namespace ElbeRix.Framework.Parsing
{
    internal static class TokenReaderExtensions
    {
        /// <summary>
        /// Throw an exception if the token is of a different type.
        /// Move to the next token if the validation succeeds.
        /// </summary>
        public static void ExpectAndRead(this TokenReader reader, TokenType type)
        {
            // The check must come first: on a mismatch the exception is thrown and the reader
            // stays on the offending token.
            reader.Expect(type);
            reader.Read();
        }

        /// <summary>
        /// Throw an exception if the token is of a different type.
        /// </summary>
        public static void Expect(this TokenReader reader, TokenType type)
        {
            if (!reader.CurrentIs(type))
            {
                throw new ParserException($"Expected a {type}.");
            }
        }

        /// <summary>
        /// Throw an exception if the token is of a different type.
        /// Returns the value of the token if the validation succeeds.
        /// </summary>
        public static string ExtractCurrent(this TokenReader reader, TokenType expectedType)
        {
            reader.Expect(expectedType);
            return reader.ExtractCurrent();
        }

        /// <summary>
        /// Returns the value of the token.
        /// Moves on to the next token.
        /// </summary>
        public static string ExtractCurrentAndRead(this TokenReader reader)
        {
            // The value is read before advancing, because afterwards the current token is the next
            // one.
            var result = reader.ExtractCurrent();
            reader++;

            return result;
        }

        /// <summary>
        /// Yields the tokens ahead of the current one, stopping before the first token that
        /// satisfies the condition or at the end. The matching token itself is never yielded.
        /// </summary>
        public static IEnumerable<Token> PeekUntil(this TokenReader reader, Func<Token, bool> until)
        {
            // Works on a clone so that enumerating the result never advances the caller's reader.
            // The body runs lazily, so the clone is taken on first enumeration, not when this
            // method is called.
            reader = reader.Clone();

            while (!reader.IsAtEnd)
            {
                if (until(reader.Current))
                {
                    yield break;
                }

                yield return reader.Current;

                reader++;
            }
        }

        /// <summary>
        /// Checks both type and text, for example a symbol that must read exactly as the given
        /// value. The text comparison is ordinal and case-sensitive.
        /// </summary>
        public static void Expect(this TokenReader reader, TokenType type, string value)
        {
            reader.Expect(type);

            if (reader.ExtractCurrent() != value)
            {
                throw new ParserException("Expected '" + value + "'.");
            }
        }
    }
}
