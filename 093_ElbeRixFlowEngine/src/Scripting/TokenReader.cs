/*
 * Walks a token list with a movable cursor for the script parser. The constructor drops in-line
 * comment tokens, Read or the ++ operator advance the cursor, and Current, Next and Previous peek
 * around it while ExtractCurrent and ExtractNext cut the matching text out of the source string.
 * The cursor starts at -1, so Read must be called once before Current is used. It can also run one
 * past the last token, where IsAtEnd is true and Current returns null. Keyword suppression makes
 * Current and Next report listed token types as Symbol, and Clone copies the cursor and
 * suppression so lookahead can run without moving the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class TokenReader
    {
        /// <summary>
        /// Advances this same instance and returns it, so both reader++ and ++reader leave the
        /// reader moved; the extension methods rely on this to step in place.
        /// </summary>
        public static TokenReader operator ++(TokenReader reader)
        {
            reader.Read();

            return reader;
        }

        private readonly List<Tokenizer.Token> tokens;
        private readonly string source;
        /// <summary>
        /// -1 means before the first token; tokens.Count means past the end.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// Null means nothing is suppressed.
        /// </summary>
        private Tokenizer.TokenType[] suppressedKeywords;

        public int Index { get { return index; }}

        public TokenReader(string source, IEnumerable<Tokenizer.Token> tokens)
        {
            // Comments are filtered once here, so indices, Previous and Next all step over them.
            this.tokens = tokens.Where(token => token.Type != Tokenizer.TokenType.InLineComment).ToList();
            this.source = source;
        }

        public TokenReader Clone()
        {
            // The token list is copied into a new List and the cursor and suppressed-keyword array
            // are carried over, so reading ahead on the clone leaves this reader where it was; the
            // array itself is shared between the two.
            return new TokenReader(source, tokens).At(this.index).SuppressingKeywords(suppressedKeywords);
        }

        protected TokenReader At(int index)
        {
            this.index = index;

            return this;
        }

        public void Back(int count)
        {
            // Nothing here checks the range, so callers must not step back past -1.
            index -= count;
        }

        public bool Read()
        {
            index++;
            // For a list of 3 tokens, the third Read lands on index 2 and returns true; the fourth
            // moves to 3, returns false and makes IsAtEnd true.
            return index < tokens.Count;
        }

        public TokenReader SuppressingKeywords(params Tokenizer.TokenType[] tokenTypes)
        {
            // Replaces any earlier set rather than adding to it; calling with no arguments stores
            // an empty array, which suppresses nothing.
            this.suppressedKeywords = tokenTypes;
            return this;
        }

        public void UnsuppressKeywords()
        {
            this.suppressedKeywords = null;
        }

        private Tokenizer.Token SuppressIfNeeded(Tokenizer.Token token)
        {
            if (token == null)
            {
                return null;
            }

            if (suppressedKeywords != null && suppressedKeywords.Contains(token.Type))
            {
                // A fresh Symbol token with the same span, so type checks see Symbol while
                // ExtractCurrent still returns the keyword's text; the stored token is left
                // unchanged.
                return new Tokenizer.Token
                    {
                        Start = token.Start,
                        Type = Tokenizer.TokenType.Symbol,
                        Length = token.Length
                    };
            }
            else
            {
                return token;
            }
        }

        /// <summary>
        /// Returns the previous token
        /// </summary>
        public Tokenizer.Token Previous
        {
            get
            {
                if (index == -1)
                {
                    throw new InvalidOperationException("You must call Read() before accessing the value of the reader");
                }
                else if (index == 0)
                {
                    throw new InvalidOperationException("You must call Read() at least twice before accessing the Previous property");
                }

                // Unlike Current and Next, this returns the stored token without keyword
                // suppression.
                return tokens[index - 1];
            }
        }

        public Tokenizer.Token Current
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
                else
                {
                    return null;
                }
            }
        }

        public bool CurrentIs(Tokenizer.TokenType type)
        {
            if (IsAtEnd)
            {
                return false;
            }

            // Before the first Read this throws through Current rather than returning false.
            return Current.Type == type;
        }

        public bool CurrentIsAny(params Tokenizer.TokenType[] types)
        {
            if (IsAtEnd)
            {
                return false;
            }

            return types.Contains(Current.Type);
        }

        //Need this method to recognize, without generating an error, the legacy syntax where
        //all columns of a table are automatically converted to dot access
        public bool ShowAllTableColumns()
        {
            const int PreviousClosedParenthesis = 2;
            const int FunctionNameToBeginning = 3;

            // Returns false when the current token is not a dot or there are fewer than
            // three tokens; otherwise the checks continue.
            if (Current.Type != Tokenizer.TokenType.Dot || tokens.Count < FunctionNameToBeginning)
            {
                return false;
            }

            // Position of the dot in the filtered list. The pattern is name ( x . with the name
            // three tokens back: for F(t. the dot is at 3, token 1 must be the opening
            // parenthesis, and the text of token 0, F, is looked up in
            // Functions.TableFunctionsToEnableColumnsView.
            var currentToken = tokens.IndexOf(Current);

            if (currentToken < FunctionNameToBeginning)
            {
                return false;
            }

            if (tokens[currentToken - PreviousClosedParenthesis].Type != Tokenizer.TokenType.OpeningParanthesis)
            {
                return false;
            }

            if (currentToken < PreviousClosedParenthesis)
            {
                return false;
            }            

            var previousToken = tokens[currentToken - FunctionNameToBeginning];
            // Text is cut from the source by span, so the lookup compares the function name
            // exactly as written.
            var tokenValue = source.Substring(previousToken.Start, previousToken.Length);

            if (Functions.TableFunctionsToEnableColumnsView.Contains(tokenValue))
            {
                return true;
            }

            return false;
        }        

        public Tokenizer.Token Next
        {
            get
            {
                if (!IsAtLast && !IsAtEnd)
                {
                    return SuppressIfNeeded(tokens[index + 1]);
                }
                else
                {
                    return null;
                }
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
                // Reads the raw token's span, so suppression never changes the extracted text.
                return source.Substring(tokens[index].Start, tokens[index].Length);
            }
            else
            {
                return null;
            }
        }

        public string ExtractNext()
        {
            if (Next == null)
            {
                throw new InvalidOperationException("No next node to extract");
            }

            // Indexing index + 1 is in range here because a non-null Next already rules out the
            // last and past-end positions.
            return source.Substring(tokens[index + 1].Start, tokens[index + 1].Length);
        }

        public bool NextIs(Tokenizer.TokenType type)
        {
            // Next is null on the last position and past the end, so both are excluded.
            if (IsAtLast || IsAtEnd)
            {
                return false;
            }

            return this.Next.Type == type;
        }

        public bool IsAtLast
        {
            // True on the final token, where Next is null but Current is still valid.
            get { return index == tokens.Count - 1; }
        }

        public bool IsAtEnd
        {
            get { return index >= tokens.Count; }
        }

        public void GoTo(int index)
        {
            // Sets the cursor directly with no range check; together with Index it lets a caller
            // return to a saved position.
            this.index = index;
        }
    }
}
