/*
 * Splits text into literal runs and brace-delimited expressions, then resolves them against a
 * trinket space into a string or, for a lone expression, into that expression's own trinket.
 * Parsing happens once in the constructor, and the segments array is assigned only there, so every
 * later query, check and resolve reads the same ordered list. The checks validate each embedded
 * expression against a variable space and, when the output must be a string or the template mixes
 * text with expressions, require simple return types. Packing stores the rebuilt source text and
 * unpacking parses it again; the extension class adds trinket resolution, truthiness and string
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Text.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Text
{
    public class TemplateString : ICanBePacked
    {
        public static TemplateString Empty
        {
            get { return empty; }
        }
        /// <summary>
        /// One shared instance with no segments backs Empty.
        /// </summary>
        private static TemplateString empty = new TemplateString();

        public static bool IsNullOrEmpty(TemplateString ts)
        {
            return ts == null || ts.IsEmpty;
        }
        /// <summary>
        /// A null string maps to a null template rather than an empty one; any other string is
        /// parsed, so "Hi {name}" becomes a text segment and an expression segment.
        /// </summary>
        public static implicit operator TemplateString(string s)
        {
            return s == null ? null : Parse(s);
        }
        private readonly Segment[] segments;

        /// <summary>
        /// Create an empty template string
        /// </summary>
        public TemplateString()
        {
            segments = new Segment[0];
        }

        public TemplateString(string str)
        {
            segments = ParseSegments(str).ToArray();
        }
        public static TemplateString Parse(string str)
        {
            return new TemplateString(str);
        }

        public static string ResolveToString(string templateString, ITrinketSpace trinkets)
        {
            return Parse(templateString).ResolveToString(trinkets);
        }

        /// <summary>
        /// Returns true if this template string consists of a single expression
        /// </summary>
        public bool IsSingleExpression
        {
            // "{x}" qualifies, but "{x} " does not, because the trailing space forms a second,
            // string segment.
            get { return segments.Length == 1 && segments.First() is ExpressionSegment; }
        }
        /// <summary>
        /// Gets a data expression that evaluates this template string. Static text
        /// and expressions are concatenated into one expression.
        /// </summary>
        public FlowScriptExpression ToSingleExpression()
        {
            // An empty template becomes the empty string literal, so callers always get an
            // expression to evaluate.
            if (!Segments.Any())
                return new FlowScriptExpression("''");
            if (IsSingleExpression)
                return GetSingleExpression();

            // Each segment renders itself as expression code and the parts are joined with the
            // concatenation operator, so "Hi {name}" becomes "Hi " & name.
            var expressions = Segments.Select(s => s.ToExpression()).ToList();
            return new FlowScriptExpression(StringAssistant.Join(" & ", expressions));
        }
        public bool IsEmpty
        {
            get { return segments.Length == 0; }
        }
        public IEnumerable<Segment> Segments
        {
            get { return segments; }
        }
        public bool ContainsExpressions
        {
            get { return segments.OfType<ExpressionSegment>().Any(); }
        }
        /// <summary>
        /// scopeOrNull is passed unchanged to every expression's Check; the overload below passes
        /// null.
        /// </summary>
        internal void CheckIndividualExpressions(IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            foreach (var ex in segments.OfType<ExpressionSegment>())
            {
                ex.Expression.Check(variableSpace, scopeOrNull);
            }
        }
        internal void CheckIndividualExpressions(IVariableSpace variableSpace)
        {
            CheckIndividualExpressions(variableSpace, null);
        }
        public void CheckExpressionsForStringOutput(IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            CheckExpressions(variableSpace, scopeOrNull, true);
        }
        public void CheckExpressionsForStringOutput(IVariableSpace variableSpace)
        {
            CheckExpressionsForStringOutput(variableSpace, null);
        }
        /// <summary>
        /// After the checks, returns the lone expression's return variable, or a simple variable
        /// named "_" for a composite template.
        /// </summary>
        public WorkflowVariable CheckExpressionsForTrinketOutput(IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            CheckExpressions(variableSpace, scopeOrNull, false);
            return TryGetReturnVariableOrNull(variableSpace);
        }
        public WorkflowVariable CheckExpressionsForTrinketOutput(IVariableSpace variableSpace)
        {
            return CheckExpressionsForTrinketOutput(variableSpace, null);
        }
        private void CheckExpressions(IVariableSpace variableSpace, VariableUsage scopeOrNull, bool forStringOutput)
        {
            CheckIndividualExpressions(variableSpace, scopeOrNull);

            // String output always needs simple values, and so does any template mixing text with
            // expressions; only a lone expression used for trinket output may return a non-simple
            // type. ReturnVariable is read only after every expression has been checked.
            if (forStringOutput || !IsSingleExpression)
            {
                ExpressionSegment illegal = segments.OfType<ExpressionSegment>().FirstOrDefault(x => x.Expression.ReturnVariable.Type != WorkflowVariable.VariableType.Simple);
                if (illegal != null)
                    throw new SyntaxException("Inline expressions must return a simple value (string, number, date or boolean); the expression {" + illegal.Expression.Code + "} returns a " + illegal.Expression.ReturnVariable.Type.ToString().ToLower());
            }
        }

        /// <summary>
        /// A depth counter tracks nested braces so that only the outermost pair delimits an
        /// expression and inner braces stay in its code. Tracing "a{b}c": the '{' emits text "a",
        /// the '}' emits expression "b", and the end emits text "c". An unclosed '{' leaves depth
        /// above zero, so everything from that brace on, brace included, becomes text; a '}' with
        /// no open brace pushes depth below zero, after which a '{' no longer reaches depth one.
        /// </summary>
        private IEnumerable<Segment> ParseSegments(string s)
        {
            var parser = new TextParser(s);
            int lastIx = 0, depth = 0;
            while (!parser.EndOfText)
            {
                switch (parser.Peek())
                {
                    case '{':
                        depth++;
                        if (depth == 1)
                        {
                            // Text is emitted only when nonempty, since StringSegment rejects
                            // empty values; this skips the gap in "{a}{b}".
                            if (parser.Position > lastIx)
                                yield return new StringSegment(parser.Extract(lastIx, parser.Position));
                            lastIx = parser.Position;
                        }
                        break;
                    case '}':
                        depth--;
                        if (depth == 0)
                        {
                            yield return new ExpressionSegment(new FlowScriptExpression(parser.Extract(lastIx + 1, parser.Position)));
                            // The next text run starts just past the closing brace.
                            lastIx = parser.Position + 1;
                        }
                        break;
                }
                parser.MoveAhead();
            }

            // Any text after the last closing brace, or after an unclosed brace, becomes the final
            // segment.
            if (parser.Position > lastIx)
                yield return new StringSegment(parser.Extract(lastIx));
        }

        public FlowScriptExpression GetSingleExpression()
        {
            if (!IsSingleExpression)
            {
                throw new ProgrammerSanityException(
                    "This is a composite string, not a single expression");
            }
            return ((ExpressionSegment)segments.First()).Expression;
        }

        public IEnumerable<string> AllSymbols
        {
            // Value symbols from every expression, with duplicates removed across expressions.
            get { return segments.OfType<ExpressionSegment>().SelectMany(s => s.Expression.FindAllValueSymbols()).Distinct(); }
        }
        public override string ToString()
        {
            // Aggregate without a seed throws on an empty sequence, so the empty case returns
            // early.
            if (!segments.Any()) return "";
            // Rebuilds the source text: literal text as is and each expression wrapped back in
            // braces.
            return segments.Select(s => s.ToString()).Aggregate((sum, next) => sum + next);
        }

        public string ResolveToString(ITrinketSpace trinkets)
        {
            return ResolveToString(trinkets, true);
        }
        public string ResolveToString(ITrinketSpace trinkets, bool replacePipeWithNewLine)
        {
            var result = segments.Select(
                s => s.Resolve(trinkets)
                ).Aggregate(new StringBuilder(), (b, x) => b.Append(x)).ToString();
            // Every '|' in the resolved result, including any produced by an expression, becomes a
            // platform newline; the one-argument overload always asks for this.
            return replacePipeWithNewLine ? result.Replace("|", Environment.NewLine) : result;
        }
        public WorkflowVariable TryGetReturnVariableOrNull(IVariableSpace variableSpace)
        {
            // A composite template always produces a string, represented by a simple variable
            // named "_".
            return IsSingleExpression
                       ? GetSingleExpression().TryGetReturnVariableOrNull(variableSpace)
                       : new SimpleVariable("_");
        }
        /// <summary>
        /// Composite templates are examined as their single concatenation expression.
        /// </summary>
        public IEnumerable<WorkflowVariable> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace)
        {
            return ToSingleExpression().TryGetResolvedVariablesOrEmpty(variableSpace);
        }

        /// <summary>
        /// Length is the size of the segment's source text, braces included for expressions.
        /// </summary>
        public abstract class Segment
        {
            public abstract string Resolve(ITrinketSpace trinkets);
            public abstract int Length { get; }
            public abstract string ToExpression();
        }
        public class StringSegment : Segment
        {
            public StringSegment(string value)
            {
                if (string.IsNullOrEmpty(value)) throw new ArgumentException("Argument 'value' must not be null or empty.");
                Value = value;
            }
            public string Value{get;private set;}
            public override string ToString()
            {
                return Value;
            }
            public override int Length
            {
                get { return Value.Length; }
            }
            public override string Resolve(ITrinketSpace trinkets)
            {
                return Value;
            }

            public override string ToExpression()
            {
                var s = Value;
                // Quotes are encoded by closing the literal, concatenating chr(34) or chr(39), and
                // reopening it: He said "hi" becomes "He said " & chr(34) & "hi" & chr(34) & "".
                // Double quotes go first; replacing apostrophes first would let this step
                // re-escape the quotes that step inserts.
                s = s.Replace("\"", "\" & chr(34) & \"");
                s = s.Replace("'", "\" & chr(39) & \"");
                return "\"" + s + "\"";
            }
        }
        public class ExpressionSegment : Segment
        {
            public ExpressionSegment(FlowScriptExpression expression)
            {
                if (expression == null) throw new ArgumentNullException("expression");
                Expression = expression;
            }
            public FlowScriptExpression Expression{get;set;}
            public override string ToString()
            {
                return "{" + Expression.Code + "}";
            }
            public override int Length
            {
                // Adds 2 for the surrounding braces.
                get { return Expression.Code.Length + 2; }
            }

            public override string Resolve(ITrinketSpace trinkets)
            {
                // The evaluated trinket is rendered with its own ToString.
                return Expression.Evaluate(trinkets).ToString();
            }

            public Trinket ResolveToTrinket(ITrinketSpace trinkets)
            {
                return Expression.Evaluate(trinkets);
            }

            public override string ToExpression()
            {
                return Expression.Code;
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Stores the rebuilt source text, so Unpack can recover the segments by parsing it
            // again.
            return new PackedTemplateString(){Value = (PackedString)ToString()};
        }

        public static TemplateString Unpack(PackedTemplateString packed, PackingContext context)
        {
            return new TemplateString(packed.Value.Value);
        }
    }

    public static class TemplateStringExtensions
    {
        public static Trinket ResolveToTrinket(this TemplateString templateString, ITrinketSpace trinkets)
        {
            // A lone expression keeps the trinket type it evaluates to; any other template
            // resolves to text, with pipes turned into newlines, wrapped in a StringTrinket.
            return templateString.IsSingleExpression
                       ? templateString.GetSingleExpression().Evaluate(trinkets)
                       : new StringTrinket(templateString.ResolveToString(trinkets));
        }
        public static T ResolveToTrinket<T>(this TemplateString templateString, ITrinketSpace trinkets)
            where T : Trinket
        {
            return TrinketConvert.Convert<T>(templateString.ResolveToTrinket(trinkets));
        }

        public static bool IsTruthy(this TemplateString templateString, ITrinketSpace trinkets)
        {
            // Composite and empty templates are never truthy.
            return templateString.IsSingleExpression && templateString.GetSingleExpression().EvaluateTruthiness(trinkets);
        }

        public static TemplateString ToTemplateString(this string s)
        {
            // Unlike the implicit conversion, a null string throws here instead of yielding null.
            if (s == null) throw new ArgumentNullException("s");
            return TemplateString.Parse(s);
        }
    }
}
