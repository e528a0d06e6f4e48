/*
 * Turns the text of a template string, or of a single expression, into coloured tokens, error
 * ranges and autocomplete suggestions. In template mode the text is parsed into segments that are
 * tokenized in order with a running offset. Plain parts go through WordTokenizer, and expression
 * parts go through ExpressionCodeSensor, which assumes one delimiter character on each side of the
 * code. In single-expression mode the whole text goes to the sensor, which also supplies
 * InitialAutocompleteItems. Either way PadExpressionTokens then fills every gap between tokens
 * with padding tokens, and CreateListItem turns the sensor's suggestions into list entries with
 * icons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public class TemplateStringTokenizer : ITokenizer
    {
        private readonly IVariableSpace variableSpace;
        private readonly VariableUsage scopeVariable;
        private readonly bool singleExpression;
        private readonly ComplexVariable expectationOrNull;

        /// <summary>
        /// Filled only by a Tokenize call in single-expression mode; until then, and always in
        /// template mode, it stays empty.
        /// </summary>
        private List<AutocompleteListItem> initialAutocompleteItems = new List<AutocompleteListItem>();
        /// <summary>
        /// variableSpace and scopeVariable are passed to every sensor; expectation reaches the
        /// sensor only in single-expression mode, through TokenizeCode.
        /// </summary>
        public TemplateStringTokenizer(IVariableSpace variableSpace, VariableUsage scopeVariable = null, bool singleExpression = false, ComplexVariable expectation = null)
        {
            this.variableSpace = variableSpace;
            this.scopeVariable = scopeVariable;
            this.singleExpression = singleExpression;
            this.expectationOrNull = expectation;
        }

        public IEnumerable<AutocompleteListItem> InitialAutocompleteItems => initialAutocompleteItems;

        public TokenizedText Tokenize(string text)
        {

            // A single expression has no template delimiters, so the template parser is skipped
            // and padding runs over the full text length.
            if (singleExpression)
            {
                var codeTokens = TokenizeCode(text, 0);
                return new TokenizedText(PadExpressionTokens(text, codeTokens.Item1, 0, text.Length), codeTokens.Item2);
            }

            // Parse the template string:
            var templateString = new TemplateString(text, FlowScriptContext.LatestVersion);
            var tokens = new List<IToken>();
            var errors = new List<IErrorRange>();
            // pos holds where the current segment starts in the text, so segment-relative
            // positions become absolute ones.
            int pos = 0;
            foreach (var segment in templateString.Segments)
            {
                var result = TokenizeSegment(segment, pos);
                tokens.AddRange(result.Item1);
                errors.AddRange(result.Item2);
                // Example: a string segment of length 3 followed by an expression segment puts
                // that expression's opening delimiter at position 3.
                pos += segment.Length;
            }

            // Padding stops at the summed segment lengths rather than at text.Length.
            return new TokenizedText(PadExpressionTokens(text, tokens, 0, pos), errors);
        }

        /// <summary>
        /// Dispatches on the segment's runtime type; each branch returns tokens already shifted by
        /// offset.
        /// </summary>
        private Tuple<IEnumerable<IToken>,IEnumerable<IErrorRange>>  TokenizeSegment(TemplateString.Segment segment, int offset)
        {
            var stringSegment = segment as TemplateString.StringSegment;
            if (stringSegment != null)
            {
                return TokenizeStringSegment(stringSegment.Value, offset);
            }
            var exprSegment = segment as TemplateString.ExpressionSegment;
            if (exprSegment != null)
            {
                return TokenizeExpressionSegment(exprSegment.Expression.Code, offset);
            }

            // Any segment type other than the two above throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Plain text is split into runs of word characters, spaces and symbols, each shifted by
        /// offset; plain text never yields errors.
        /// </summary>
        private Tuple<IEnumerable<IToken>, IEnumerable<IErrorRange>> TokenizeStringSegment(string text, int offset)
        {
            return new Tuple<IEnumerable<IToken>, IEnumerable<IErrorRange>>(
                new WordTokenizer().Tokenize(text)
                .Tokens.Select(t => new StringSegmentWordToken(t, offset)),
                Enumerable.Empty<IErrorRange>());
        }

        /// <summary>
        /// Lays out an expression segment as opening delimiter, then code, then closing delimiter.
        /// Example: offset 5 and code "a+b" give an opening padding token at 5, sensor ranges
        /// starting at 6, and a closing padding token at 9.
        /// </summary>
        private Tuple<IEnumerable<IToken>, IEnumerable<IErrorRange>> TokenizeExpressionSegment(string code, int offset)
        {
            // Unlike in TokenizeCode, this sensor is built without the stored expectation.
            var sensor = new ExpressionCodeSensor(code, variableSpace, new FlowScriptContext(FlowScriptContext.LatestVersion), scopeVariable, false, null, null);
            // The opening delimiter carries the sensor's start-of-expression suggestions, so they
            // are offered right after it.
            var paddingTokenBegin = new List<IToken>
            { new ExpressionPaddingToken { Start = offset, Length = 1,  SuggestionsAfter  = sensor.SuggestionsAtBOF.Select(CreateListItem) } };
            // Sensor positions are relative to the code, so one is added to skip the opening
            // delimiter.
            var tokens = sensor.HighlightRanges.Select(r => new ExpressionSegmentRangeToken(r, offset + 1));
            paddingTokenBegin.AddRange(tokens);
            paddingTokenBegin.Add(new ExpressionPaddingToken { Start = offset + code.Length + 1, Length = 1 });
            // Sorting by Start gives PadExpressionTokens the ascending order it walks; error
            // ranges get the same offset + 1 shift as the highlights.
            return new Tuple<IEnumerable<IToken>, IEnumerable<IErrorRange>>(paddingTokenBegin.OrderBy(s => s.Start), sensor.ErrorRanges.Select(e => new ExpressionErrorRange() { Start = e.Start + offset + 1, Length = e.Length, ErrorMessage = e.ErrorMessage }));
        }
        /// <summary>
        /// Called only from Tokenize with offset 0; error ranges are copied without a shift, which
        /// matches that case.
        /// </summary>
        private Tuple<IEnumerable<IToken>, IEnumerable<IErrorRange>> TokenizeCode(string code, int offset)
        {
            var sensor = new ExpressionCodeSensor(code, variableSpace, new FlowScriptContext(FlowScriptContext.LatestVersion), scopeVariable, false, expectationOrNull, null);
            if (singleExpression)
            {
                // ToList fixes the suggestions once, so CreateListItem does not run again on each
                // enumeration.
                initialAutocompleteItems = sensor.SuggestionsAtBOF.Select(CreateListItem).ToList();

            }
            
            return new Tuple<IEnumerable<IToken>, IEnumerable<IErrorRange>>(
             sensor.HighlightRanges.Select(r => new ExpressionSegmentRangeToken(r, offset)),
             sensor.ErrorRanges.Select(e => new ExpressionErrorRange() { Start = e.Start, Length = e.Length, ErrorMessage = e.ErrorMessage }));
        }

        /// <summary>
        /// Lazily yields the given tokens with padding tokens in every gap between offset and
        /// totalLength. Each gap is split by WordTokenizer.CreateTokens and shifted by the gap's
        /// start. Example: text "ab  cd" with one token at 4 of length 2 yields padding (0,2) and
        /// (2,2), then the token. Tokens must come in ascending Start order; a token starting
        /// before pos gets no padding in front of it.
        /// </summary>
        public static IEnumerable<IToken> PadExpressionTokens(string text, IEnumerable<IToken> tokens, int offset, int totalLength, bool isFullProgram = false)
        {
            var list = tokens.ToList();
            var pos = offset;
            foreach (var token in list)
            {
                if (token.Start > pos)
                {
                    foreach (var newToken in WordTokenizer.CreateTokens(text.Substring(pos, token.Start - pos)).Select(t => new ExpressionPaddingToken(isFullProgram) { Start = t.Start + pos, Length = t.Length }))
                    {
                        yield return newToken;
                    }
                }
                yield return token;
                // pos moves to the end of the token just yielded, so the next gap starts there.
                pos = token.Start + token.Length;
            }
            // Covers text after the last token, or the whole range when there are no tokens.
            if (pos < totalLength)
            {
                foreach (var newToken in WordTokenizer.CreateTokens(text.Substring(pos, totalLength - pos)).Select(t => new ExpressionPaddingToken(isFullProgram) { Start = t.Start + pos, Length = t.Length }))
                {
                    yield return newToken;
                }
            }
        }


        /// <summary>
        /// Picks the icon by item type. Keyword and RecordField are always italic, Object is always
        /// regular, and the other types are italic only for system items. Only Function and Type
        /// carry the two appendix parts, and types not listed fall back to the variable icon.
        /// </summary>
        public static AutocompleteListItem CreateListItem(AutoCompleteItem item)
        {
            var systemColor = item.IsSystemItem ? FontStyle.Italic : FontStyle.Regular;
            switch (item.Type)
            {
                case AutoCompleteItem.AutoCompleteItemType.Record:
                    return new AutocompleteListItem(Icons.record, item.ToString(), systemColor);
                case AutoCompleteItem.AutoCompleteItemType.Function:
                    return new AutocompleteListItem(Icons.function, item.ToString(), systemColor, item.AppendixPart1, item.AppendixPart2);
                case AutoCompleteItem.AutoCompleteItemType.Table:
                    return new AutocompleteListItem(Icons.recordset, item.ToString(), systemColor);
                case AutoCompleteItem.AutoCompleteItemType.Type:
                    return new AutocompleteListItem(Icons.type, item.ToString(), systemColor, item.AppendixPart1, item.AppendixPart2);
                case AutoCompleteItem.AutoCompleteItemType.Keyword:
                    return new AutocompleteListItem(Icons.keyword, item.ToString(), FontStyle.Italic);
                case AutoCompleteItem.AutoCompleteItemType.RecordField:
                    return new AutocompleteListItem(Icons.member, item.ToString(), FontStyle.Italic);
                case AutoCompleteItem.AutoCompleteItemType.Object:
                    return new AutocompleteListItem(Icons.obj, item.ToString(), FontStyle.Regular);
                case AutoCompleteItem.AutoCompleteItemType.Module:
                    return new AutocompleteListItem(Icons.module, item.ToString(), systemColor);
            }

            return new AutocompleteListItem(Icons.variable, item.ToString(), systemColor);
        }

        /// <summary>
        /// A plain-text run inside a template, and also the type that every Copy in this file
        /// returns. Only Start, Length and Color are ever set, so ExtraInfo, BackgroundColor and
        /// UnderlineColor keep their default values.
        /// </summary>
        public class StringSegmentWordToken : IToken
        {
            /// <summary>
            /// Keeps the word token's colour and shifts its start by offset.
            /// </summary>
            public StringSegmentWordToken(IToken token, int offset) : this(token.Color, token.Start + offset,
                token.Length)
            {
            }

            public StringSegmentWordToken(Color color, int start, int length)
            {
                Start = start;
                Length = length;
                Color = color;
            }

            public int Start { get; private set; }
            public string ExtraInfo { get; private set; }
            public int Length { get; private set; }

            public bool IsPadding => false;

            public Color Color { get; private set; }
            public Color BackgroundColor { get; private set; }
            public Color UnderlineColor { get; private set; }
            public IEnumerable<AutocompleteListItem> SuggestionsAfter => Enumerable.Empty<AutocompleteListItem>();

            public bool ParticipatesInBraceMatching => true;
            public override string ToString()
            {
                return $"StringSegment {Start}, {Length}";
            }

            public IToken Copy(int start, int length)
            {
                return new StringSegmentWordToken(Color, start, length);
            }
        }
        public class ExpressionSegmentRangeToken : IToken
        {
            public string ExtraInfo { get; private set; }

            /// <summary>
            /// Builds a highlighted token from a sensor range shifted by offset. The gray
            /// background marks template expressions, while full programs get a transparent one.
            /// </summary>
            public ExpressionSegmentRangeToken(HighlightRange range, int offset, bool isFullProgram = false)
            {
                Start = range.Start + offset;
                Length = range.Length;
                ExtraInfo = range.ExtraInfo;
                ParticipatesInBraceMatching = true;
                if (!isFullProgram)
                {
                    BackgroundColor = GrayBackColor;
                }
                else
                {
                    BackgroundColor = Color.Transparent;
                }

                // Maps the range type to a foreground colour; types not listed draw in black.
                switch (range.Type)
                {
                    case HighlightRange.RangeType.Keyword:
                    case HighlightRange.RangeType.AlphaKeyword:
                        Color = Color.Purple;
                        break;
                    case HighlightRange.RangeType.Type:
                        Color = Color.FromArgb(43, 145, 175);
                        break;
                    case HighlightRange.RangeType.Literal:
                        Color = Color.DarkRed;
                        break;
                    case HighlightRange.RangeType.Comment:
                        // Brackets inside comments are left out of brace matching,
                        // so they never pair with code brackets.
                        ParticipatesInBraceMatching = false;
                        Color = Color.DarkGray;
                        break;
                    case HighlightRange.RangeType.Operator:
                        Color = Color.Blue;
                        break;
                    default:
                        Color = Color.Black;
                        break;
                }

                // The Select is deferred, so CreateListItem runs each time SuggestionsAfter is
                // enumerated.
                SuggestionsAfter = range.AutoCompleteItemsAfter.Select(CreateListItem);

            }

            public int Start { get; private set; }
            public int Length { get; private set; }

            public bool IsPadding => false;

            public Color Color { get; }
            /// <summary>
            /// Black at alpha 20, a faint tint shared with padding tokens; as a mutable static, a
            /// change affects only tokens created after it.
            /// </summary>
            public static Color GrayBackColor = Color.FromArgb(20, Color.Black);
            public Color BackgroundColor { get; }
            public Color UnderlineColor { get; }
            public IEnumerable<AutocompleteListItem> SuggestionsAfter { get; set; }

            public bool ParticipatesInBraceMatching { get; private set; }

            public override string ToString()
            {
                return $"ExpressionSegment {Start}, {Length}";
            }

            /// <summary>
            /// The copy keeps only the foreground colour: background, ExtraInfo and suggestions are
            /// dropped, and the copy always takes part in brace matching.
            /// </summary>
            public IToken Copy(int start, int length)
            {
                return new StringSegmentWordToken(Color, start, length);
            }
        }

        /// <summary>
        /// Fills delimiter characters and gaps with no token; Start and Length are settable so
        /// callers place it after construction.
        /// </summary>
        public class ExpressionPaddingToken : IToken
        {

            public ExpressionPaddingToken(bool isFullProgram = false)
            {
                SuggestionsAfter = Enumerable.Empty<AutocompleteListItem>();
                BackgroundColor = isFullProgram ? Color.Transparent : ExpressionSegmentRangeToken.GrayBackColor;
            }
            public string ExtraInfo { get; private set; }

            public int Start { get; set; }
            public int Length { get; set; }
            public bool IsPadding => true;
            public Color Color => Color.Black;
            public Color BackgroundColor { get; private set; }
            public Color UnderlineColor => Color.White;
            public IEnumerable<AutocompleteListItem> SuggestionsAfter { get; set; }
            public bool ParticipatesInBraceMatching => true;

            public override string ToString()
            {
                return $"ExpressionPadding {Start}, {Length}";
            }

            public IToken Copy(int start, int length)
            {
                return new StringSegmentWordToken(Color, start, length);
            }
        }

        /// <summary>
        /// A mutable error range that carries sensor errors once they are shifted to text
        /// positions.
        /// </summary>
        public class ExpressionErrorRange : IErrorRange
        {
            public int Start { get; set; }
            public int Length { get; set; }
            public string ErrorMessage { get; set; }
        }
    }
}
