/*
 * Cursor over a token list for hand-written parsing. InLineComment tokens are dropped at
 * construction, and the cursor starts before the first token, so Read or ++ must be called before
 * Current or ExtractCurrent. While suppression is set, Current and Next report the chosen keyword
 * types as plain Symbols. Clone copies the position and suppression into a separate reader, and
 * Back rewinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Framework.Parsing
{
    internal class TokenReader
    {
        /// <summary>
        /// Turns alphaKeywords on.
        /// </summary>
        public static TokenReader Create(String source)
        {
            return Create(source, true);
        }

        public static TokenReader Create(String source, Boolean alphaKeywords)
        {
            return new TokenReader(source,
                new Lexer().Tokenize(source, alphaKeywords));
        }

        /// <summary>
        /// For a reference type, reader++ yields the same object the operator advanced, so this
        /// returns a reader already on the first token, or at the end if the source has no tokens.
        /// </summary>
        public static TokenReader CreateAndRead(String source)
        {
            var reader = Create(source);
            return reader++;
        }

        /// <summary>
        /// Mutates the reader and returns it, so prefix and postfix use both advance the same
        /// object; the bool from Read is dropped.
        /// </summary>
        public static TokenReader operator ++(TokenReader reader)
        {
            reader.Read();
            return reader;
        }

        /// <summary>
        /// -1 means before the first token; tokens.Count or more means past the end.
        /// </summary>
        int index = -1;
        private readonly List<Token> tokens;
        private readonly String source;
        /// <summary>
        /// Null means no suppression.
        /// </summary>
        private TokenType[] suppressedKeywords;

        public TokenReader(String source, IEnumerable<Token> tokens)
        {
            // Comments are removed here, so every index, Previous and Next skip them.
            this.tokens = tokens.Where(token => token.Type != TokenType.InLineComment).ToList();
            this.source = source;
        }

        /// <summary>
        /// The constructor makes a new list, so the two readers move independently; the suppression
        /// array is shared by reference.
        /// </summary>
        public TokenReader Clone()
        {
            return new TokenReader(source, tokens).At(index)
                              .SuppressingKeywords(suppressedKeywords);
        }

        protected TokenReader At(int index)
        {
            this.index = index;
            return this;
        }

        /// <summary>
        /// Callers must not step back past tokens already read; e.g. index 3 with Back(2) gives 1.
        /// </summary>
        public void Back(int count)
        {
            index -= count;
        }

        /// <summary>
        /// Returns false once past the last token; e.g. with 2 tokens, the third Read sets index 2
        /// and returns false, and further calls keep growing the index.
        /// </summary>
        public bool Read()
        {
            index++;
            return index < tokens.Count;
        }

        /// <summary>
        /// Replaces any earlier set rather than adding to it.
        /// </summary>
        public TokenReader SuppressingKeywords(params TokenType[] tokenTypes)
        {
            suppressedKeywords = tokenTypes;
            return this;
        }

        public void UnsuppressKeywords()
        {
            suppressedKeywords = null;
        }

        private Token SuppressIfNeeded(Token token)
        {
            if (token == null)
                return null;

            // Builds a new token instead of changing the stored one, so clones and later
            // unsuppression still see the original type.
            if (suppressedKeywords != null && suppressedKeywords.Contains(token.Type))
            {
                return new Token
                       {
                           Start = token.Start,
                           Type = TokenType.Symbol,
                           Length = token.Length
                       };
            }

            return token;
        }

        public Token Previous
        {
            get
            {
                if (index == -1)
                    throw new InvalidOperationException(
                        "You must call Read() before accessing the value of the reader");

                if (index == 0)
                    throw new InvalidOperationException(
                        "You must call Read() at least twice before accessing the Previous property");

                // Returned without suppression, unlike Current and Next.
                return tokens[index - 1];
            }
        }

        public Token Current
        {
            get
            {
                if (index == -1)
                    throw new InvalidOperationException(
                        "You must call Read() before accessing the value of the reader");

                // Past the end this gives null rather than throwing.
                return IsAtEnd ? null : SuppressIfNeeded(tokens[index]);
            }
        }

        public bool CurrentIs(TokenType type)
        {
            if (IsAtEnd)
                return false;
            return Current.Type == type;
        }

        public bool CurrentIsAny(params TokenType[] types)
        {
            if (IsAtEnd)
                return false;
            return types.Contains(Current.Type);
        }

        public Token Next
        {
            get
            {
                // Null on the last token or past the end; at index -1 it returns the first token.
                return !IsAtLast && !IsAtEnd ? SuppressIfNeeded(tokens[index + 1]) : null;
            }
        }

        public string ExtractCurrent()
        {
            if (index == -1)
                throw new InvalidOperationException(
                    "You must call Read() before getting the current value of the reader");

            // Reads text through the stored token, so suppression has no effect; e.g. Start 4 and
            // Length 3 yield the three characters from offset 4.
            return IsAtEnd ? null : source.Substring(tokens[index].Start, tokens[index].Length);
        }

        /// <summary>
        /// Throws when there is no next token, including at the end.
        /// </summary>
        public string ExtractNext()
        {
            if (Next == null)
                throw new InvalidOperationException("No next node to extract");

            return source.Substring(tokens[index + 1].Start, tokens[index + 1].Length);
        }

        public bool NextIs(TokenType type)
        {
            if (IsAtLast || IsAtEnd)
                return false;

            return Next.Type == type;
        }

        public Boolean IsAtLast
        {
            // With no tokens at all, index -1 also counts as last.
            get { return index == tokens.Count - 1; }
        }

        public Boolean IsAtEnd
        {
            get { return index >= tokens.Count; }
        }
    }
}
