/*
 * Parses text with brace-delimited FlowScript expressions into a fixed array of literal and
 * expression segments and renders it back. The constructor splits the source once; the segments
 * are then used to resolve the text against an ITrinketSpace, to check the expressions against an
 * IVariableSpace, to join them into one FlowScript expression, or to list the symbols they use. A
 * text made of exactly one expression is treated specially throughout: it may evaluate to any
 * value type, while composite text resolves to a string. Packing stores the source form, and
 * unpacking parses it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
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
    public class TemplateString : ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Filled once by the constructor; a zero-length array is what IsEmpty means. Two
        /// expression segments can follow each other with no literal between them.
        /// </summary>
        private readonly Segment[] segments;
        private static readonly TemplateString empty = new TemplateString();

        public static TemplateString Empty
        {
            get
            {
                return empty;
            }
        }

        public static bool IsNullOrEmpty(TemplateString ts)
        {
            return ts == null || ts.IsEmpty;
        }

        /// <summary>
        /// Length is the segment's length in source form, and ToExpression gives it as an operand
        /// of a FlowScript concatenation.
        /// </summary>
        public abstract class Segment
        {
            public abstract ValueTask<string> Resolve(ITrinketSpace trinkets);

            public abstract int Length { get; }

            public abstract string ToExpression();
        }

        public class StringSegment : Segment
        {
            public StringSegment(string value)
            {
                // ParseSegments creates literals only when text precedes a brace or remains at the
                // end, so it never hits this check.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Argument 'value' must not be null or empty.");
                }

                this.Value = value;
            }

            public string Value { get; private set; }

            public override string ToString()
            {
                return this.Value;
            }

            public override int Length
            {
                get { return this.Value.Length; }
            }

            public override ValueTask<string> Resolve(ITrinketSpace trinkets)
            {
                return new ValueTask<string>(this.Value);
            }

            public override string ToExpression()
            {
                string escaped = Value;
                // Each quote character is moved out of the literal and concatenated back in as a
                // chr() call. Example: say "hi" becomes "say " & chr(34) & "hi" & chr(34) & "".
                escaped = escaped.Replace("\"", "\" & chr(34) & \"");
                escaped = escaped.Replace("'", "\" & chr(39) & \"");
                return "\"" + escaped + "\"";
            }
        }

        public class ExpressionSegment : Segment
        {
            public ExpressionSegment(FlowScriptExpression expression)
            {
                if (expression == null) { throw new ArgumentNullException("expression"); }

                this.Expression = expression;
            }

            public FlowScriptExpression Expression { get; set; }

            public override string ToString()
            {
                return "{" + Expression.Code + "}";
            }

            public override int Length
            {
                // Two more than the code for the braces the parser stripped, matching the ToString
                // form.
                get { return this.Expression.Code.Length + 2; }
            }

            public override async ValueTask<string> Resolve(ITrinketSpace trinkets)
            {
                // Whatever value type the expression yields is flattened through its ToString.
                return (await this.Expression.Evaluate(trinkets)).ToString();
            }

            public ValueTask<Trinket> ResolveToTrinket(ITrinketSpace trinkets)
            {
                return this.Expression.Evaluate(trinkets);
            }

            public override string ToExpression()
            {
                return Expression.Code;
            }
        }

        public bool IsSingleExpression
        {
            get
            {
                return segments.Length == 1 && segments.First() is ExpressionSegment;
            }
        }

        public FlowScriptExpression ToSingleExpression() 
        {
            if (!Segments.Any())
            {
                // An empty template becomes an empty string literal.
                return new FlowScriptExpression("''");
            }

            if (IsSingleExpression)
            {
                return GetSingleExpression();
            }

            // Composite text becomes a concatenation of all segments. Example: Hi {name} gives "Hi
            // " & name.
            return new FlowScriptExpression(string.Join(" & ", Segments.Select(s => s.ToExpression()).ToList()));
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

        public async ValueTask CheckIndividualExpressions(IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            // Literal segments need no checking; the first expression that fails stops the loop.
            foreach (ExpressionSegment segment in segments.OfType<ExpressionSegment>())
            {
                await segment.Expression.Check(variableSpace, scopeOrNull);
            }
        }

        public ValueTask CheckIndividualExpressions(IVariableSpace variableSpace)
        {
            return CheckIndividualExpressions(variableSpace, null);
        }

        public ValueTask CheckExpressionsForStringOutput(IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            return CheckExpressions(variableSpace, scopeOrNull, true);
        }

        public ValueTask CheckExpressionsForStringOutput(IVariableSpace variableSpace)
        {
            return CheckExpressionsForStringOutput(variableSpace, null);
        }

        public async ValueTask<WorkflowVariable> CheckExpressionsForTrinketOutput(IVariableSpace variableSpace, VariableUsage scopeOrNull)
        {
            // For trinket output a lone expression may return any type, so only composite text is
            // held to the simple-value rule here.
            await CheckExpressions(variableSpace, scopeOrNull, false);

            return await TryGetReturnVariableOrNull(variableSpace);
        }

        public ValueTask<WorkflowVariable> CheckExpressionsForTrinketOutput(IVariableSpace variableSpace)
        {
            return CheckExpressionsForTrinketOutput(variableSpace, null);
        }

        private async ValueTask CheckExpressions(IVariableSpace variableSpace, VariableUsage scopeOrNull, bool forStringOutput)
        {
            // The individual checks run before the type rule, which then reads each expression's
            // ReturnVariable.
            await CheckIndividualExpressions(variableSpace, scopeOrNull);

            // Note: single expression can do anything (we don't know which type it will evaluate to)
            if (forStringOutput || !IsSingleExpression)
            {
                // but composite strings must resolve to simple values such as strings, booleand, numbers and dates
                var firstComplexSegment = segments.OfType<ExpressionSegment>().FirstOrDefault(x => x.Expression.ReturnVariable.Type != WorkflowVariable.VariableType.Simple);

                // Example: for trinket output a lone {items} may return a list, but Total: {items}
                // throws here because the list would have to become text.
                if (firstComplexSegment != null)
                {
                    throw new SyntaxException("Inline expressions must return a simple value (string, number, date or boolean); the expression {" + firstComplexSegment.Expression.Code + "} returns a " + firstComplexSegment.Expression.ReturnVariable.Type.ToString().ToLower());
                }
            }
        }


        /// <summary>
        /// Scans one character at a time and tracks brace depth, so braces nested inside an
        /// expression stay part of its code. Example: Hi {a} there yields the literal "Hi ", the
        /// expression a and the literal " there".
        /// </summary>
        private static IEnumerable<Segment> ParseSegments(string s, FlowScriptVersion version)
        {
            TextParser parser = new TextParser(s);
            int braceDepth = 0;
            int lastSegmentStart = 0;

            while (!parser.EndOfText)
            {
                var curChar = parser.Peek();

                switch (curChar)
                {
                    case '{':
                        // Only the outermost opening brace starts an expression; text gathered
                        // since the last segment ended is emitted first as a literal.
                        if ((++braceDepth) == 1)
                        {
                            if (parser.Position > lastSegmentStart)
                            {
                                yield return new StringSegment(parser.Extract(lastSegmentStart, parser.Position));
                            }

                            lastSegmentStart = parser.Position;
                        }
                        break;

                    case '}':
                        // The matching close brace ends the expression; its code excludes both
                        // braces, and the next literal starts just after this brace.
                        if ((--braceDepth) == 0)
                        {
                            yield return new ExpressionSegment(
                                new FlowScriptExpression(parser.Extract(lastSegmentStart + 1, parser.Position), new FlowScriptContext(version)));

                            lastSegmentStart = parser.Position + 1;
                        }
                        break;
                }

                parser.MoveAhead();
            }

            // Remaining text becomes a final literal; an unclosed brace leaves everything from
            // that brace on, brace included, in this literal.
            if (parser.Position > lastSegmentStart)
            {
                yield return new StringSegment(parser.Extract(lastSegmentStart));
            }
        }

        public FlowScriptExpression GetSingleExpression()
        {
            if (!IsSingleExpression)
            {
                throw new ProgrammerSanityException("This is a composite string, not a single expression");
            }

            return ((ExpressionSegment)segments.First()).Expression;
        }

        public IEnumerable<string> AllSymbols
        {
            get
            {
                // Duplicates across segments are removed; AllSymbolsWithFunctions differs only in
                // the lookup it calls on each expression.
                return segments.OfType<ExpressionSegment>()
                    .SelectMany(s => s.Expression.FindAllValueSymbols())
                    .Distinct();
            }
        }

        public IEnumerable<string> AllSymbolsWithFunctions
        {
            get
            {
                return segments.OfType<ExpressionSegment>()
                    .SelectMany(s => s.Expression.FindAllValueSymbolsWithFunctions())
                    .Distinct();
            }
        }

        public FlowScriptVersion FlowScriptVersion { get; }

        public TemplateString()
        {
            segments = new Segment[0];
        }

        public TemplateString(string str,
            FlowScriptVersion flowScriptVersion = FlowScriptVersion.Orig)
        {
            // ParseSegments is a lazy iterator, so ToArray runs the whole parse here and any
            // exception from it surfaces in the constructor.
            segments = ParseSegments(str, flowScriptVersion).ToArray();
            FlowScriptVersion = flowScriptVersion;
        }

        public static TemplateString Parse(string str)
        {
            return new TemplateString(str);
        }

        public static ValueTask<string> ResolveToString(string templateString, ITrinketSpace trinkets)
        {
            return Parse(templateString).ResolveToString(trinkets);
        }

        public override string ToString()
        {
            if (!this.segments.Any())
            {
                return "";
            }

            return segments.Select(s => s.ToString())
                .Aggregate((sum, next) => sum + next);
        }

        public ValueTask<string> ResolveToString(ITrinketSpace trinkets)
        {
            return ResolveToString(trinkets, true);
        }

        public async ValueTask<string> ResolveToString(ITrinketSpace trinkets, bool replacePipeWithNewLine)
        {
            // The single-segment cases skip the StringBuilder. In every case the pipe replacement
            // runs on resolved text, so a pipe produced by an expression also becomes a line
            // break.
            if (segments.Length == 0)
            {
                return string.Empty;
            }
            else if (segments.Length == 1 && segments[0] is StringSegment ssingle)
            {
                return replacePipeWithNewLine ? ssingle.Value.Replace("|", Environment.NewLine) : ssingle.Value;
            }
            else if (segments.Length == 1 && segments[0] is ExpressionSegment expsingle)
            {
                var toNewLine = await expsingle.Resolve(trinkets);
                return replacePipeWithNewLine ? toNewLine.Replace("|", Environment.NewLine) : toNewLine;
            }

            var builder = new StringBuilder();
            foreach (var segment in segments)
            {
                builder.Append(await segment.Resolve(trinkets));
            }

            var returnValue = builder.ToString();

            return replacePipeWithNewLine ? returnValue.Replace("|", Environment.NewLine) : returnValue;
        }

        public ValueTask<WorkflowVariable> TryGetReturnVariableOrNull(IVariableSpace variableSpace)
        {
            // Composite text resolves to a string, so it reports a simple variable named "_"
            // instead of asking an expression.
            return IsSingleExpression ? GetSingleExpression().TryGetReturnVariableOrNull(variableSpace) : new ValueTask<WorkflowVariable>(new SimpleVariable("_"));
        }

        public ValueTask<IEnumerable<WorkflowVariable>> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace)
        {
            // Symbols are resolved through the joined expression, which covers every segment in
            // one pass.
            return ToSingleExpression().TryGetResolvedVariablesOrEmpty(variableSpace);
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Stores the source form with braces, which the constructor can parse back; the script
            // version is not packed, and Unpack always uses Orig.
            return new PackedTemplateString()
            {
                Value = this.ToString()
            };
        }

        public static TemplateString Unpack(PackedTemplateString packed, PackingContext context)
        {
            return new TemplateString(packed.Value.Value, FlowScriptVersion.Orig);
        }

        public static implicit operator TemplateString(string s)
        {
            // Null stays null here, whereas ToTemplateString throws on null.
            if (s == null)
            {
                return null;
            }
            else
            {
                return TemplateString.Parse(s);
            }
        }
    }

    public static class TemplateStringExtensions
    {
        public static async ValueTask<Trinket> ResolveToTrinket(this TemplateString templateString, ITrinketSpace trinkets)
        {
            // A single expression keeps its own value type; anything else is rendered to text,
            // pipes turned into line breaks, and wrapped as a string.
            if (templateString.IsSingleExpression)
            {
                return await templateString.GetSingleExpression().Evaluate(trinkets);
            }

            return StringTrinket.Create(await templateString.ResolveToString(trinkets));
        }

        public static async ValueTask<T> ResolveToTrinket<T>(this TemplateString templateString, ITrinketSpace trinkets) where T : Trinket
        {
            return await TrinketConvert.ConvertAsync<T>(await templateString.ResolveToTrinket(trinkets));
        }

        public static ValueTask<bool> IsTruthy(this TemplateString templateString, ITrinketSpace trinkets)
        {
            if (templateString.IsSingleExpression)
            {
                return templateString.GetSingleExpression().EvaluateTruthiness(trinkets);
            }
            else
            {
                // Composite text is never truthy, whatever it contains.
                return new ValueTask<bool>(false);
            }
        }

        public static ValueTask<bool> TryIsTruthy(this TemplateString templateString, ITrinketSpace trinkets)
        {
            try
            {
                // An exception thrown by the IsTruthy call itself is turned into false.
                return templateString.IsTruthy(trinkets);
            }
            catch
            {
                return new ValueTask<bool>(false);
            }
        }

        public static TemplateString ToTemplateString(this string s)
        {
            if (s == null)
            {
                throw new ArgumentNullException("s");
            }

            return TemplateString.Parse(s);
        }

        public static IEnumerable<string> GetNamesOfUsedVariables(this TemplateString templateString)
        {
            // A null template yields no names instead of throwing.
            return templateString?.AllSymbolsWithFunctions ?? Enumerable.Empty<string>();
        }
    }
}
