/*
 * Provides parsing helpers on TokenReader that check the current token and either throw
 * SyntaxException on a mismatch or advance the cursor in place through the reader's ++ operator.
 */
using System;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public static class TokenReaderExtensions
    {
        public static void ExpectAndRead(this TokenReader reader, Tokenizer.TokenType type)
        {
            // Reads only after the check passes, so on failure the cursor stays on the offending
            // token.
            Expect(reader, type);
            reader.Read();
        }

        public static void Expect(this TokenReader reader, Tokenizer.TokenType type)
        {
            if (!reader.CurrentIs(type))
            {
                throw new SyntaxException(String.Format("Expected a {0}.", type));
            }
        }

        public static string ExtractCurrent(this TokenReader reader, Tokenizer.TokenType expectedType)
        {
            Expect(reader, expectedType);
            return reader.ExtractCurrent();
        }

        public static string ExtractCurrentAndRead(this TokenReader reader)
        {
            var current = reader.ExtractCurrent();
            // Advances the same reader the caller holds, because ++ mutates and returns that
            // instance.
            reader++;
            return current;
        }

        public static bool SkipTo(this TokenReader reader, Tokenizer.TokenType type)
        {
            // Advances before the first check, so a match on the starting token is ignored; when
            // false is returned the reader is left past the end.
            while(!(reader++).IsAtEnd)
            {
                if (reader.CurrentIs(type))
                {
                    return true;
                }
            }
            return false;
        }

        public static void Expect(this TokenReader reader, Tokenizer.TokenType type, string value)
        {
            Expect(reader, type);

            // Uses string inequality, which is ordinal and case-sensitive.
            if (reader.ExtractCurrent() != value)
            {
                throw new SyntaxException("Expected '" + value + "'.");
            }
        }
    }
}
