/*
 * Splits text into runs of whitespace, of word characters (letters, digits and underscore) and of
 * other characters. The runs become black WordTokens on a transparent background, with no errors.
 * CreateTokens is the static core, and TemplateStringTokenizer also uses it to split plain text
 * and the gaps between expression tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>
    /// Fixed appearance, so Copy only needs the new position.
    /// </summary>
    class WordToken : IToken
    {
        public int Start { get; set; }

        public string ExtraInfo { get; private set; }

        public int Length { get; set; }
        public bool IsPadding => false;
        public Color Color => Color.Black;
        public Color BackgroundColor => Color.Transparent;
        public Color UnderlineColor => Color.White;

        public IEnumerable<AutocompleteListItem> SuggestionsAfter => Enumerable.Empty<AutocompleteListItem>();

        public bool ParticipatesInBraceMatching => true;
        public IToken Copy(int start, int length)
        {
            return new WordToken { Start = start, Length = length };
        }
    }

    public class WordTokenizer : ITokenizer
    {
        /// <summary>
        /// None is both the starting state and the category for other characters, so consecutive
        /// symbols form one run: "a+=b" yields (0,1), (1,2) and (3,1).
        /// </summary>
        enum State
        {
            None,
            InWord,
            InSpace
        }

        public TokenizedText Tokenize(string text)
        {
            return new TokenizedText(CreateTokens(text), Enumerable.Empty<IErrorRange>());
        }

        public static IEnumerable<IToken> CreateTokens(string text)
        {
            // Null is treated as empty and yields no tokens; the iterator is deferred, so this
            // runs on first enumeration.
            text = text ?? string.Empty;
            int pos = 0;
            int startPos = 0;
            var length = text.Length;

            State oldState = State.None;
            State newState = State.None;
            while (pos < length)
            {
                // Determine new state
                if (char.IsWhiteSpace(text[pos]))
                {
                    newState = State.InSpace;
                }
                else if (char.IsLetterOrDigit(text[pos]) || text[pos] == '_')
                {
                    newState = State.InWord;
                }
                else
                {
                    newState = State.None;
                }

                if (newState != oldState)
                {
                    // At position 0 a state change yields nothing because no run has started yet.
                    if (pos > startPos)
                    {
                        yield return new WordToken { Start = startPos, Length = pos - startPos };
                        startPos = pos;
                    }
                    oldState = newState;
                }
                pos++;
            }

            // Emits the final run, which no later state change would flush.
            if (pos > startPos)
            {
                yield return new WordToken { Start = startPos, Length = pos - startPos };
            }
        }

        /// <summary>
        /// Plain word splitting offers no suggestions.
        /// </summary>
        public IEnumerable<AutocompleteListItem> InitialAutocompleteItems => Enumerable.Empty<AutocompleteListItem>();
    }
}
