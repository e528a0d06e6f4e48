/*
 * Turns script text into highlighting tokens for the editor. It runs the engine's Tokenizer for
 * the latest script version, maps each token to a highlight range marked keyword, literal or
 * nothing special, and passes them with the range 0 to text.Length to
 * TemplateStringTokenizer.PadExpressionTokens. Keywords are found once, in the static constructor,
 * by reflecting over TokenType members that carry AlphaKeywordTokenAttribute. No error ranges and
 * no initial autocomplete items are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting;
using static ElbeRix.Flow.Engine.Scripting.Tokenizer;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public class QuickLexer : ITokenizer
    {
        private static readonly HashSet<TokenType> _alphaKeywords;
        /// <summary>
        /// A value with no matching named member makes FirstOrDefault return null, and the == true
        /// comparison then counts it as no keyword.
        /// </summary>
        static QuickLexer()
        {
            var enumType = typeof(TokenType);
            _alphaKeywords = new HashSet<TokenType>(
                Enum.GetValues(enumType)
                    .Cast<TokenType>()
                    .Select(t => new { TokenType = t, IsAlpha = enumType.GetMember(t.ToString()).FirstOrDefault()?.GetCustomAttributes(typeof(AlphaKeywordTokenAttribute), false).Any() == true })
                    .Where(x => x.IsAlpha)
                    .Select(x => x.TokenType));
        }

        public IEnumerable<AutocompleteListItem> InitialAutocompleteItems
        {
            get { return Enumerable.Empty<AutocompleteListItem>(); }
        }

        public TokenizedText Tokenize(string text)
        {
            IEnumerable<Token> codeTokens = new Tokenizer(FlowScriptContext.LatestVersion).Tokenize(text, true);
            IEnumerable<IToken> displayTokens = codeTokens.Select(CreateDisplayToken);
            IEnumerable<IToken> fullTokens = TemplateStringTokenizer.PadExpressionTokens(text, displayTokens, 0, text.Length, true);
            return new TokenizedText(fullTokens, Enumerable.Empty<IErrorRange>());
        }

        private IToken CreateDisplayToken(Token codeToken)
        {
            ElbeRix.Flow.Engine.Scripting.Designtime.HighlightRange.RangeType type = ElbeRix.Flow.Engine.Scripting.Designtime.HighlightRange.RangeType.NothingSpecial;
            if (_alphaKeywords.Contains(codeToken.Type))
                type = ElbeRix.Flow.Engine.Scripting.Designtime.HighlightRange.RangeType.Keyword;

            // Checked after the keyword test, so a literal type always wins.
            if (codeToken.Type == TokenType.StringLiteral || codeToken.Type == TokenType.UnfinishedStringLiteral)
                type = ElbeRix.Flow.Engine.Scripting.Designtime.HighlightRange.RangeType.Literal;

            return new TemplateStringTokenizer.ExpressionSegmentRangeToken(
                new ElbeRix.Flow.Engine.Scripting.Designtime.HighlightRange(codeToken.Start, codeToken.Length, type), 0, true);
        }
    }
}
