/*
 * Wraps a token so that its start position is moved by a fixed offset, while length, colours,
 * padding, extra info, suggestions and brace matching all come unchanged from the wrapped token.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    internal class ShiftedToken : IToken
    {
        private readonly IToken _original;
        /// <summary>
        /// Added to the wrapped token's Start and may be negative; for example, a token at 5 with a
        /// shift of -3 reports a Start of 2.
        /// </summary>
        private readonly int _shift;
        public ShiftedToken(IToken original, int shift)
        {
            _original = original;
            _shift = shift;
        }
        /// <summary>
        /// Only Start is moved, so with an original Start of 4, a Length of 3 and a shift of 10,
        /// the span covers 14 to 16.
        /// </summary>
        public int Start => _original.Start + _shift;
        public int Length => _original.Length;

        public System.Drawing.Color Color => _original.Color;
        public System.Drawing.Color BackgroundColor => _original.BackgroundColor;
        public System.Drawing.Color UnderlineColor => _original.UnderlineColor;
        public bool IsPadding => _original.IsPadding;
        public string ExtraInfo => _original.ExtraInfo;
        public IEnumerable<AutocompleteListItem> SuggestionsAfter => _original.SuggestionsAfter;
        public bool ParticipatesInBraceMatching => _original.ParticipatesInBraceMatching;

        /// <summary>
        /// Copy removes the shift before delegating and rewraps the result, so the copy is made from the original token.
        /// </summary>
        public IToken Copy(int start, int length)
            => new ShiftedToken(_original.Copy(start - _shift, length), _shift);
    }
}
