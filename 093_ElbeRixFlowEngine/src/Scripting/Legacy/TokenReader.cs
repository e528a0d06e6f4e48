/*
 * Walks a token list one step at a time and keeps the source text so each token can be sliced back
 * out. The constructor drops comment tokens and copies the rest into a list, so a lazy token
 * sequence is enumerated only once. Index starts at -1, so callers must call Read (or use ++)
 * first. Until then Current and ExtractCurrent throw, and once Read has moved past the last token
 * they return null.
 */
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Engine.Scripting.Legacy
{
    [ExcludeFromCodeCoverage]
    public class TokenReader
    {
        private readonly List<Tokenizer.Token> _tokens;
        private readonly string _source;

        public static TokenReader operator ++(TokenReader reader)
        {
            reader.Read();
            return reader;
        }

        public int Index { get; private set; } = -1;

        public TokenReader(string source, IEnumerable<Tokenizer.Token> tokens)
        {
            _tokens = tokens.Where(token => token.Type != Tokenizer.TokenType.InLineComment).ToList();
            _source = source;
        }

        /// <summary>
        /// Each call advances, even past the end. With 2 tokens, the calls return true, true,
        /// false, false while Index goes 0, 1, 2, 3.
        /// </summary>
        public bool Read() => ++Index < _tokens.Count;

        private static Tokenizer.Token? SuppressIfNeeded(Tokenizer.Token? token) => token;

        public Tokenizer.Token? Current
        {
            get
            {
                if (Index == -1)
                    throw new InvalidOperationException("You must call Read() before accessing the value of the reader");

                return IsAtEnd ? null : SuppressIfNeeded(_tokens[Index]);
            }
        }

        public bool CurrentIs(Tokenizer.TokenType type)
        {
            if (IsAtEnd)
                return false;
            return Current?.Type == type;
        }

        public string? ExtractCurrent()
        {
            if (Index == -1)
                throw new InvalidOperationException("You must call Read() before getting the current value of the reader");

            return IsAtEnd ? null : _source.Substring(_tokens[Index].Start, _tokens[Index].Length);
        }

        public bool IsAtEnd => Index >= _tokens.Count;
    }
}
