/*
 * Defines the token contract that tokenizers produce and the editor reads, and TokenizedText,
 * which pairs a token list with error ranges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public interface IToken
    {
        int Start { get; }
        int Length { get; }
        Color Color { get; }
        Color BackgroundColor { get; }
        Color UnderlineColor { get; }
        /// <summary>
        /// True for ExpressionPaddingToken, which fills delimiters and the gaps between highlighted
        /// tokens.
        /// </summary>
        bool IsPadding { get; }
        IToken Copy(int start, int length);
        string ExtraInfo { get; }
        IEnumerable<AutocompleteListItem> SuggestionsAfter { get; }

        bool ParticipatesInBraceMatching { get; }
    }
    public class TokenizedText
    {
        private readonly List<IToken> _tokens;
        private readonly List<IErrorRange> _errors;
        public TokenizedText(IEnumerable<IToken> tokens, IEnumerable<IErrorRange> errors)
        {
            // A null argument throws, while empty sequences are accepted.
            if (tokens == null) throw new ArgumentNullException("tokens");
            if (errors == null) throw new ArgumentNullException("errors");
            // ToList copies lazy inputs, such as the PadExpressionTokens iterator, once, so later
            // enumeration of Tokens does not redo the tokenizing.
            _tokens = tokens.ToList();
            _errors = errors.ToList();
        }

        public IEnumerable<IToken> Tokens => _tokens;

        public IEnumerable<IErrorRange> Errors => _errors;
    }
}
